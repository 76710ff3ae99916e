/*
 * Drives a Keithley 2010 multimeter over SCPI through the base class's Execute, ExetuteNonQuery
 * and AnalyseResult. The constructors share ConstructDefaultInfo for serial defaults, the
 * terminator and the RetryCount/RetryTimeSpan values used by every loop. Each ChangeToMeasure
 * method sends its setup commands one at a time without reading replies, then confirms the switch
 * by taking a reading through GetMeasureValue. That method sets the trigger count to 1 and sends
 * :READ?. Zero-reference control runs SetZeroState, then the private GetFunctionType to learn the
 * active function prefix, and then GetZeroState to read the state back.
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
    /// Kel2010数字万用表；通讯方式可为GPIB/WiFi ……
    /// </summary>
    [Serializable]
    public class Keithley2010 : SCPIBaseDevice
    {
        /// <summary>
        /// Every constructor defers to the base class and then runs ConstructDefaultInfo, so all
        /// transports share the same name, terminator and retry values.
        /// </summary>
        public Keithley2010(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public Keithley2010(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        public Keithley2010(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        public Keithley2010(CommSettings settings) : base(settings) { this.ConstructDefaultInfo(); }

        public Keithley2010(ICommClient commInstance) : base(commInstance) { this.ConstructDefaultInfo(); }

        #region 实现抽象方法

        /// <summary>
        /// 构造默认号之后的处理
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // The serial defaults match the 2002 class except for two stop bits. The terminator is
            // a carriage return rather than a line feed.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            this.Name = "Keithley2010";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
            this.CmdPostfixs = new char[] { '\r' };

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
                if (response.Result.Contains("KEITHLEY") && response.Result.Contains("2010"))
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
                string[] items = response.Result.Split(',');
                if (items.Length >= 3 && items[0].Contains("KEITHLEY") && items[1].Contains("2010"))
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
        /// 从当前档位电压示值表读取数据；位置：READ?之返回值（iResponse.Result）
        /// </summary>
        /// <returns>iResponse，其中result将返回反射值：真实double数值</returns>
        public iResponse<double> GetMeasureValue()
        {
            List<iResult> results = new List<iResult>();
            string resUnitAndvalue = string.Empty;
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {
                // Every attempt first sets the trigger count to 1 so that :READ? completes after a
                // single reading. This also replaces the INF trigger count sent by the
                // ChangeToMeasure setups.
                this.ExetuteNonQuery(":TRIGger:COUNt 1");
                iResult result = this.Execute(":READ?");
                results.Add(result);

                if (base.AnalyseResult(out resUnitAndvalue, out error, result))
                {
                    double resValue = double.NaN;
                    // The whole reply is parsed as a double; unlike the 2002 class, there is no
                    // trimming at an 'N'.
                    if (iAnalyzer.ICStringToDouble(resUnitAndvalue, out resValue))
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

            return new iResponse<double>(results, error, double.NaN);
        }
        #endregion

        #region 切换功能测量：电流、交流电流、电压、交流电压、电阻 - 包括切换档位和NPLC参数：夹杂在里面；初始化仪器设备进入测量状态
        /// <summary>
        /// 切换功能测量：直流电流
        /// </summary>
        /// <param name="currentRange"></param>
        /// <param name="nplc"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改；所以不能写成一个新的流程；</remarks>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Current(Keithley20XX.Data.CurrentRange currentRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            // CONFigure selects the function first, and continuous initiation is switched off
            // before range, averaging and NPLC are set.
            string[] cmds = {
                               ":CONFigure:CURRent:DC",                                                                //初始设置
                               ":INITiate:CONTinuous 0",
                               ":TRIGger:Count INF",
                               string.Format(":CURRent:RANGe{0}",Keithley20XX.Data.RangeInfo.CurrentRangeDictionary[currentRange]), //量程
                               ":CURRent:DC:AVERage:STATe 1",   //开启统计值显示，参考手册章节4-87
                               ":CURRent:DC:AVERage:TCONtrol MOV",  //统计值类型为移动平均
                               ":CURRent:DC:AVERage:COUNT 10",      //平均个数
                               string.Format(CultureInfo.InvariantCulture, ":CURRent:DC:NPLCycles {0}",nplc),   //NPLC
                            };

            int i = 0;
            while (true)
            {
                // Commands are sent with ExetuteNonQuery and their outcomes are neither checked
                // nor stored. The 20 ms pause separates consecutive sends.
                foreach (string cmd in cmds)
                {
                    this.ExetuteNonQuery(cmd);
                    System.Threading.Thread.Sleep(20);
                }

                ++i;
                // The switch counts as done once a reading parses. Because GetMeasureValue has its
                // own retry loop, RetryCount 2 allows up to three outer rounds of three reads
                // each, that is nine :READ? exchanges.
                if (!double.IsNaN(this.GetMeasureValue().Result))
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
        /// 切换功能测量：交流电流
        /// </summary>
        /// <param name="currentRange">交流电流只有3档量程：200uA、2mA、20mA</param>
        /// <param name="nplc"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改；</remarks>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_AC_Current(Keithley20XX.Data.CurrentRange currentRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] cmds = {
                               ":CONFigure:CURRent:AC",                                                                //初始设置
                               ":INITiate:CONTinuous 0",
                               ":TRIGger:Count INF",
                               string.Format(":CURRent:AC:RANGe{0}",Keithley20XX.Data.RangeInfo.CurrentRangeDictionary[currentRange]), //量程
                               ":CURRent:AC:AVERage:STATe 1",   //开启统计值显示，参考手册章节4-87
                               ":CURRent:AC:AVERage:TCONtrol MOV",  //统计值类型为移动平均
                               ":CURRent:AC:AVERage:COUNT 10",      //平均个数
                               //:AC 功能不能调整NPLC，自动为 1
                            };

            int i = 0;
            while (true)
            {
                foreach (string cmd in cmds)
                {
                    this.ExetuteNonQuery(cmd);
                    System.Threading.Thread.Sleep(20);
                }

                ++i;
                // Over GPIB only, one extra reading is taken and its result discarded. For that
                // read, RetryCount is set to 0 and the policy timeout to 4000 ms, and both are
                // restored before the reading that decides success.
                if (this.CommInstance is GPIBClient)
                {
                    int oldRetry = this.RetryCount;
                    int oldTimeOut = this.Policy.RequestTimeOut;
                    this.RetryCount = 0;
                    this.Policy.RequestTimeOut = 4000;
                    this.GetMeasureValue();
                    this.RetryCount = oldRetry;
                    this.Policy.RequestTimeOut = oldTimeOut;
                }
                
                if (!double.IsNaN(this.GetMeasureValue().Result))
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
        /// <param name="nplc"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改；</remarks>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Voltage(Keithley20XX.Data.VoltageRange voltageRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] cmds = {
                               ":CONFigure:VOLTage:DC",                                                                //初始设置
                               ":INITiate:CONTinuous 0",
                               ":TRIGger:Count INF",
                               ":UNIT:VOLTage:DC V",
                               string.Format(":VOLTage:RANGe{0}",Keithley20XX.Data.RangeInfo.VoltageRangeDictionary[voltageRange]), //量程
                               ":VOLTage:DC:AVERage:STATe 1",  //开启统计值显示，参考手册章节4-87
                               ":VOLTage:DC:AVERage:TCONtrol MOV",   //统计值类型为移动平均
                               ":VOLTage:DC:AVERage:COUNT 10",   //平均个数
                               string.Format(CultureInfo.InvariantCulture, ":VOLTage:DC:NPLCycles {0}",nplc), //NPLC
                            };

            int i = 0;
            while (true)
            {
                foreach (string cmd in cmds)
                {
                    this.ExetuteNonQuery(cmd);
                    System.Threading.Thread.Sleep(20);
                }

                ++i;                
                if (!double.IsNaN(this.GetMeasureValue().Result))
                    return new iResponse<bool>(results, true);
                
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<bool>(results, false);
        }

        /// <summary>
        /// 切换功能测量：交流电压
        /// </summary>
        /// <param name="voltageRange"></param>
        /// <param name="nplc"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改；</remarks>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_AC_Voltage(Keithley20XX.Data.VoltageRange voltageRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] cmds = {
                               ":CONFigure:VOLTage:AC",                                                                     //初始设置
                               ":INITiate:CONTinuous 0",
                               ":TRIGger:Count INF",
                               ":UNIT:VOLTage:AC V",
                               string.Format(":VOLTage:AC:RANGe{0}",Keithley20XX.Data.RangeInfo.VoltageRangeDictionary[voltageRange]),      //量程
                               ":VOLTage:AC:AVERage:STATe 1",       //开启统计值显示，参考手册章节4-87
                               ":VOLTage:AC:AVERage:TCONtrol MOV",  //统计值类型为移动平均
                               ":VOLTage:AC:AVERage:COUNT 10",      //平均个数
                               //:AC 功能不能调整NPLC，自动为 1
                            };

            int i = 0;
            while (true)
            {
                foreach (string cmd in cmds)
                {
                    this.ExetuteNonQuery(cmd);
                    System.Threading.Thread.Sleep(20);
                }

                ++i;
                if (this.CommInstance is GPIBClient)
                {
                    int oldRetry = this.RetryCount;
                    int oldTimeOut = this.Policy.RequestTimeOut;
                    this.RetryCount = 0;
                    this.Policy.RequestTimeOut = 4000;
                    this.GetMeasureValue();
                    this.RetryCount = oldRetry;
                    this.Policy.RequestTimeOut = oldTimeOut;
                }

                // The AC voltage path uses the same GPIB discard-read step as AC current before
                // judging success on a non-NaN reading.
                if (!double.IsNaN(this.GetMeasureValue().Result))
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
        /// <param name="nplc"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改；</remarks>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires, Keithley20XX.Data.ResistanceRange resistanceRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string[] cmds = new string[] { };
            if (wires == OhmWires.FourWire)
            {
                // Only OhmWires.FourWire selects FRESistance; every other value uses the two-wire
                // RESistance commands.
                cmds = new string[] {
                                        ":CONFigure:FRESistance",                                                               //初始设置
                                        ":INITiate:CONTinuous OFF",
                                        ":TRIGger:Count INF",
                                        string.Format(":FRESistance:RANGe{0}",Keithley20XX.Data.RangeInfo.ResistanceRangeDictionary[resistanceRange]), //量程
                                        string.Format(CultureInfo.InvariantCulture, ":FRESistance:NPLCycles {0}",nplc),                                                //NPLC
                                        ":FRESistance:AVERage:STATe 0", //关闭统计值显示，参考手册章节4-87
                                    };
            }
            else
            {
                cmds = new string[] {
                                        ":CONFigure:RESistance",                                                               //初始设置
                                        ":INITiate:CONTinuous OFF",
                                        ":TRIGger:Count INF",
                                        string.Format(":RESistance:RANGe{0}",Keithley20XX.Data.RangeInfo.ResistanceRangeDictionary[resistanceRange]), //量程
                                        string.Format(CultureInfo.InvariantCulture, ":RESistance:NPLCycles {0}",nplc),                                                //NPLC
                                        ":RESistance:AVERage:STATe 0", //关闭统计值显示，参考手册章节4-87
                                    };
            }

            int i = 0;
            while (true)
            {
                foreach (string cmd in cmds)
                {
                    this.ExetuteNonQuery(cmd);

                    System.Threading.Thread.Sleep(20);
                }

                ++i;                
                // The resistance setup is confirmed the same way as the others: resend all
                // commands, then accept the first reading that parses.
                if (!double.IsNaN(this.GetMeasureValue().Result))
                    return new iResponse<bool>(results, true);
                
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<bool>(results, false);
        }
        #endregion


        #region 获取/设置校准零位开关状态
        /// <summary>
        /// 打开零校开关
        /// </summary>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改</remarks>
        /// <returns></returns>
        public iResponse<bool> OpenZero()
        {
            // Both wrappers go through SetZeroState, so each reads the active function before
            // changing the reference state.
            return this.SetZeroState(true);
        }

        /// <summary>
        /// 关闭零校开关
        /// </summary>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改</remarks>
        /// <returns></returns>
        public iResponse<bool> CloseZero()
        {
            return this.SetZeroState(false);
        }

        /// <summary>
        /// 获取校准零位开关状态
        /// </summary>
        /// <param name="functionType">功能类型:应该为固定的字符串格式</param>
        /// <returns>iResponse，其中result结果值中，0表示关；1表示开</returns>
        public iResponse<bool> GetZeroState(string functionType)
        {
            List<iResult> results = new List<iResult>();
            string resUnitAndvalue = string.Empty;
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {
                // The function prefix is placed in front of the query; for example "VOLT:DC"
                // yields "VOLT:DC:REF:STATe?".
                iResult result = this.Execute(functionType + ":REF:STATe?");
                results.Add(result);

                if (base.AnalyseResult(out resUnitAndvalue, out error, result))
                {
                    // Only the exact replies "1" and "0" are accepted; anything else is Fault3001
                    // and triggers another query.
                    if (resUnitAndvalue == "1")
                        return new iResponse<bool>(results, true);
                    else if (resUnitAndvalue == "0")
                        return new iResponse<bool>(results, false);
                    else error = iErrorCode.Fault3001;
                }

                ++i;
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // A false result is also returned when the state really is off, so callers must check
            // IsCorrect to tell the two apart.
            return new iResponse<bool>(results, error, false);
        }

        /// <summary>
        /// 设置校准零位开关状态
        /// </summary>
        /// <param name="isEnable"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改</remarks>
        /// <returns></returns>
        public iResponse<bool> SetZeroState(bool isEnable)
        {
            // The reference commands are prefixed with the function name, so the active function
            // has to be read before anything is sent.
            iResponse<string> fun = this.GetFunctionType();
            if (!fun.IsCorrect)
                return new iResponse<bool>(fun.Content, fun.ErrorCode, false);

            List<iResult> results = new List<iResult>();
            string resUnitAndvalue = string.Empty;
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {
                // ACQuire is sent on every attempt, whether enabling or disabling, and always
                // before the state command.
                this.ExetuteNonQuery(fun.Result + ":REF:ACQuire");
                System.Threading.Thread.Sleep(20);

                this.ExetuteNonQuery(fun.Result + ":REF:STATe " + (isEnable ? "1" : "0"));
                System.Threading.Thread.Sleep(20);

                ++i;
                // The state is confirmed by reading it back. A failed read or a mismatch sets
                // Fault3002, and the next attempt resends both ACQuire and the state command.
                iResponse<bool> response = this.GetZeroState(fun.Result);
                if (response.IsCorrect && isEnable == response.Result)
                    return new iResponse<bool>(results, true);
                else error = iErrorCode.Fault3002;
                
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<bool>(results, error, false);
        }
        #endregion
        
        #region 扩展辅助方法
        /// <summary>
        /// 获取功能类型
        /// </summary>
        /// <remarks>Querying the Funciton Type</remarks>
        /// <returns></returns>
        private iResponse<string> GetFunctionType()
        {
            List<iResult> results = new List<iResult>();
            string resUnitAndvalue = string.Empty;
            iErrorCode error = new iErrorCode();
            // This list accepts eleven function names, four more than the 2002 class accepts. The
            // REF prefixes built in SetZeroState come from these names.
            string[] functions ={"VOLT:AC",
                                "VOLT:DC",
                                "RES",
                                "FRES",
                                "CURR:AC",
                                "CURR:DC",
                                "FREQ",
                                "TEMP",
                                "PER",
                                "DIOD",
                                "CONT"};
            int i = 0;
            while (true)
            {
                iResult result = this.Execute(":FUNCtion?");
                results.Add(result);

                if (base.AnalyseResult(out resUnitAndvalue, out error, result))
                {
                    // Quotes are removed before the lookup, so a quoted "FRES" reply matches the
                    // bare "FRES" entry.
                    resUnitAndvalue = resUnitAndvalue.Replace("\"","");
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
