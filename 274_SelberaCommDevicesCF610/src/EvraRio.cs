/*
 * Wraps a text command set for a temperature and humidity controller on top of
 * SCPI_ECHO_BaseDevice, reachable over TCP/IP, connectionless IP, serial port, USB or an existing
 * ICommClient. Every constructor ends by calling ConstructDefaultInfo, which sets the default
 * serial settings, name, command terminator, default response policy, retry values and UTF-8
 * encoding before any command goes out. Each public method builds one command string. Setters hand
 * that string to OnExecuteCheckError. Queries hand it to OnExecute together with an
 * AnalyseReturnValueHandler lambda, which splits the reply into fields, writes a typed result and
 * returns false when the reply cannot be read. Private Inner* helpers hold the shared parsers for
 * text, numbers, versions and on/off states, and the Initialize, IsExist, GetName and GetSN
 * overrides use these queries to probe echo support and identify the device.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Thermology;
using Selbera.IO.USB;

namespace Selbera.Comm.Devices.CF610
{
    /// <summary>
    /// iCH经济型控制器触发器通信类。
    /// </summary>
    public class EvraRio : SCPI_ECHO_BaseDevice,
        IResettable, IVersionStringReadable,
        ISerialNumberModifiable, IDevTypeModifiable,
                                 IKeyboardLockable,
                                 ISystemDateTimeModifiable
    {
        #region 构造函数：共7个。

        /// <summary>
        /// 构造iCH经济型控制器通信实例。
        /// </summary>
        /// <param name="ipAddress">目标设备IP地址。</param>
        /// <param name="port">目标设备端口号。</param>
        /// <param name="isConnectionOriented">是否面向连接。True-面向连接。false-非面向连接，如UDP等无连接方式。</param>
        public EvraRio(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends with ConstructDefaultInfo after the base constructor has run.
            // Its settings therefore replace whatever the base set up, and it can already read
            // CommInstance.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造iCH经济型控制器通信实例。Tcp/IP客户端模式，并默认为面向连接服务。
        /// </summary>
        /// <param name="ipAddress">目标设备IP地址。</param>
        /// <param name="port">目标设备端口号。</param>
        public EvraRio(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造iCH经济型控制器通信实例。
        /// </summary>
        /// <param name="serialPortName">串口名称。如COM1，COM2等。</param>
        /// <param name="baudrate">波特率。常用的有9600</param>
        /// <param name="databits">数据位。8-普通字符。</param>
        /// <param name="stopBits">停止位。StopBits.One-1位停止位。</param>
        /// <param name="parity">校验位。Parity.None-无校验。</param>
        public EvraRio(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造iCH经济型控制器通信实例。串口操作，默认如下设置：
        /// 波特率：9600；数据位：8；停止位：2位；校验位：无校验
        /// </summary>
        /// <param name="serialPortName">串口名称。如COM1，COM2等。</param>
        public EvraRio(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            // This overload passes the same default settings values that ConstructDefaultInfo
            // registers (9600, 8, two stop bits, no parity), so the port is opened with them and
            // they are stored as defaults.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造iCH经济型控制器通信实例。USB通信接口，存储卡模式。
        /// </summary>
        /// <param name="vid">USB通信的厂商ID。</param>
        /// <param name="pid">USB通信的产品ID。</param>
        /// <param name="location">意义为：物理位置</param>
        public EvraRio(ushort vid, ushort pid,
                        string location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 根据通信参数构造iCH经济型控制器通信实例。支持TCP/IP、串口、USB接口。
        /// </summary>
        /// <param name="settings">通信参数。</param>
        public EvraRio(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 根据通信实例iCH经济型控制器通信实例。
        /// </summary>
        /// <param name="commInstance">通信实例。</param>
        public EvraRio(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 默认信息。
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, two stop bits and no parity as the default
            // settings. The three leading true arguments are passed to DefaultDeviceCommSettings
            // unchanged.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            // Name starts as "CF617". GetName replaces it with the model the device reports once
            // that query succeeds.
            Name = "CF617";
            // SN stays empty until GetSN reads the serial number from the device.
            SN = string.Empty;
            Tag = new object();
            // Each command is terminated by a single NUL character. This array must be assigned
            // before the next line, because the default policy is built from it.
            CmdPostfixs = new char[] { '\0' };
            // This is the default exchange policy for calls that do not pass their own. The
            // private numeric helpers build separate policies but reuse this one's Eof, so Policy
            // must be set before any of them runs.
            Policy = new iPolicy(2000, 100, 1, CmdPostfixs);
            RetryCount = 0;
            RetryTimeSpan = 300;
            // The client's Settings object is changed in place to UTF-8 and then handed back
            // through SetCommSettings. Text arguments such as names, paths and passwords are
            // therefore encoded as UTF-8.
            CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;
            CommInstance.SetCommSettings(CommInstance.Settings);
        }

        #endregion

        #region 命令重构

        /// <summary>
        /// 清除事件寄存器。
        /// 将事件寄存器的内容清零。注：事件寄存器和事件寄存器使能允许寄存器内容不受此命令的影响。
        /// + 执行本次查询之后，SESR将会被自动清零，但SEAR不会被清零。
        /// + 执行本次查询之后，STB将会被自动清零，但SRER不会被清零。
        /// </summary>
        public iResponse ClearRegister()
        {
            // Sent through the base non-query path, so no reply is parsed. The single iResult is
            // wrapped in an iResponse so callers get the same response type as the checked
            // setters.
            List<iResult> results = new List<iResult>();
            iResult result = base.ExetuteNonQuery("*CLS");
            results.Add(result);
            return new iResponse(results);
        }

        /// <summary>
        /// 将设备的设置恢复到出厂时的设置。注：不能执行调整命令。
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        {
            List<iResult> results = new List<iResult>();
            // Uses the same single-result wrapping as ClearRegister. *RST does not go through
            // OnExecuteCheckError.
            iResult result = base.ExetuteNonQuery("*RST");
            results.Add(result);
            return new iResponse(results);
        }

        /// <summary>
        /// 打开或关闭设备。
        /// </summary>
        /// <param name="switchState">开关状态。OpenCloseState.Open-打开。OpenCloseState.Close-关闭</param>
        /// <returns></returns>
        public iResponse SetDeviceSwitchState(OpenCloseState switchState)
        {
            // Any state other than Open, including Unknown, sends 0. This is the same rule the
            // beeper, Wi-Fi, DHCP and Bluetooth setters follow.
            string stateString = "0";
            if (switchState == OpenCloseState.Open) stateString = "1";
            string cmd = "SYSTem:STATe " + stateString;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取设备电源开关状态。
        /// </summary>
        /// <returns></returns>    
        public iResponse<OpenCloseState> GetDeviceSwitchState()
        {
            // The handler accepts only the exact replies "1" and "0". Unlike
            // InnerGetOpenCloseState, words such as ON or OFF fall through to Unknown and a failed
            // parse.
            string cmd = "SYSTem:STATe?";
            AnalyseReturnValueHandler<OpenCloseState> handler =
                (string[] returnValue, out OpenCloseState result) =>
                {
                    string value = returnValue[0];
                    switch (value)
                    {
                        case "1":
                            result = OpenCloseState.Open;
                            return true;
                        case "0":
                            result = OpenCloseState.Close;
                            return true;
                        default:
                            result = OpenCloseState.Unknown;
                            return false;
                    }
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 查询设备是否支持某个SCPI命令。
        /// </summary>
        /// <param name="commandRegx">命令正则表达式。</param>
        /// <returns>true-表示设备支持该SCPI命令。false-不支持。</returns>
        public iResponse<bool> IsSupportedCommand(string commandRegx)
        {
            // The pattern text goes in right after *HELP? with no quotes. A caller's pattern is
            // therefore sent to the device exactly as written, anchors and escapes included.
            string cmd = string.Format("*HELP? {0}", commandRegx);
            AnalyseReturnValueHandler<bool> handler =
                (string[] returnValue, out bool result) =>
                {
                    result = false;
                    if (string.IsNullOrEmpty(returnValue[0]))
                    { return false; }
                    // The reply is upper-cased before the search, so the marker is found in any
                    // letter case. index points at the T of TOTAL:.
                    int index = returnValue[0].ToUpper().IndexOf("TOTAL:");
                    if (index < 0)
                    {
                        return false;
                    }

                    // At least one character must follow the six-character TOTAL: marker. For
                    // example, TOTAL: at index 10 needs a reply length of 17 or more so that
                    // Substring(16, 1) stays in range.
                    if (returnValue[0].Length < (index + 7))
                    {
                        return false;
                    }
                    //（1）TOTAL:reco.0表示无对应的命令
                    //（2）TOTAL:reco.1表示有对应的命令
                    string reco = returnValue[0].Substring(index + 6, 1);
                    // Only the one character after the colon is read. "…TOTAL:1" gives true and
                    // "…TOTAL:0" gives false; any other character, such as "2", also counts as
                    // supported. The handler returns the same flag it stores, so a "0" reply
                    // reports false to OnExecute as well as setting result to false.
                    result = reco != "0";
                    return result;

                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获得主机内部当前的温度和湿度、是否控温、精度、分辨率、范围等等。
        /// </summary>
        /// <returns></returns>      
        public iResponse<LiveData> GetControllerDataStatus()
        {
            string cmd = "MEASure:SCALar:HUMiture?";
            AnalyseReturnValueHandler<LiveData> handler =
            (string[] returnValue, out LiveData t) =>
            {
                t = new LiveData();
                string[] data = returnValue[0].Split(',');
                // The full status reply must split into at least 22 comma fields before
                // LiveData.DataParse is tried. Shorter replies fail without any parsing.
                if (data.Length >= 22)
                {
                    if (LiveData.DataParse(data, out t))
                    {
                        return true;
                    }
                }
                return false;
            };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获得主机内部当前的温度和湿度、是否控温、精度、分辨率、范围等等。不包含 info::Accuracy;Resolution;SI_Unit_String；
        /// </summary>
        /// <returns></returns>      
        public iResponse<LiveData> GetCurrentControlData()
        {
            string cmd = "MEASure:SCALar:CONTrol?";
            AnalyseReturnValueHandler<LiveData> handler =
            (string[] returnValue, out LiveData live) =>
            {
                live = new LiveData();
                string[] data = returnValue[0].Split(',');
                // This reply is shorter than the MEASure:SCALar:HUMiture? reply, so the minimum is
                // 19 fields and LiveData.StatusParse reads it instead of DataParse.
                if (data.Length >= 19)
                {
                    if (LiveData.StatusParse(data, out live))
                    {
                        return true;
                    }
                }
                return false;
            };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设为测量模式
        /// </summary>
        /// <returns></returns>
        public iResponse SetMeasureMode()
        {
            string cmd = "SOURce:HUMiture:STATus:MEASure";
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 设为控制模式
        /// </summary>
        /// <param name="temControl">ture-温度控制模式</param>
        /// <returns></returns>
        public iResponse SetTemperatureControlMode(bool temControl)
        {
            // The second argument is always 0. true sends "SOURce:HUMiture:STATus:CONTrol 1,0" and
            // false sends "…CONTrol 0,0".
            string cmd = string.Format("SOURce:HUMiture:STATus:CONTrol {0},{1}", temControl ? 1 : 0, 0);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询当前温度。
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetControllerDataStatus_CurrentTemperature()
        {
            // Sends the same full status query as GetControllerDataStatus but keeps only the first
            // field as the temperature.
            string cmd = "MEASure:SCALar:HUMiture?";
            AnalyseReturnValueHandler<double> handler =
            (string[] returnValue, out double t) =>
            {
                t = 0;
                string[] data = returnValue[0].Split(',');
                if (data.Length >= 22)
                {
                    double value;
                    // With 22 or more fields the handler reports success even when the first field
                    // does not convert. In that case t keeps its starting value of 0.
                    if (iAnalyzer.ICStringToDouble(data[0], out value))
                    {
                        t = value;
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设定主机内部恒温的目标温度。
        /// </summary>
        /// <param name="targetT">目标温度。不受温度范围的限制</param>
        /// <returns></returns>
        public iResponse SetTargetTemperature(double targetT)
        {
            // string.Format writes targetT with the current culture, so the decimal separator
            // follows the machine's culture settings. The same holds for the other setters that
            // format doubles this way.
            string cmd = string.Format("HUMiture:TARGet {0}", targetT);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询主机内部恒温的目标温度。
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetTargetTemperature()
        {
            string cmd = "SOURce:HUMiture:TARGet?";
            AnalyseReturnValueHandler<double> handler =
               (string[] returnValue, out double t) =>
               {
                   t = double.NaN;
                   string[] data = returnValue[0].Split(',');
                   if (data.Length >= 2)
                   {
                       // double.TryParse sets t to 0 when it fails, so the NaN start value
                       // survives only when fewer than two fields arrive. With two or more fields
                       // the handler reports success whether or not the first field parsed.
                       double.TryParse(data[0], out t);
                       return true;
                   }
                   return false;
               };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设置恒温状态的温度稳定窗口。
        /// </summary>
        /// <param name="sta">范围。0.0 - 10.0</param>
        /// <returns></returns>
        public iResponse SetTemStability(double sta)
        {
            // sta is appended by string concatenation, which formats the double with the current
            // culture. The 0.0 to 10.0 range in the summary is not checked before sending.
            string cmd = "SOURce:TEMPerature:STABility " + sta;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询恒温状态的温度稳定窗口。
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetTemStability()
        {
            string cmd = "SOURce:TEMPerature:STABility?";
            AnalyseReturnValueHandler<double> handler =
                (string[] returnValue, out double t) =>
                {
                    t = 0;
                    string[] data = returnValue[0].Split(',');
                    // No field-count check is made, since Split always returns at least one
                    // element. An empty or non-numeric first field makes the handler fail.
                    if (double.TryParse(data[0], out t))
                    {
                        return true;
                    }
                    return false;
                };
            return OnExecute(handler, cmd);
        }
        /// <summary>
        /// 温度稳定时间	SOURce:TEMPerature: DWELlminutes?，范围在0到60min。
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetTemStabilityTime()
        {
            string cmd = "SOURce:TEMPerature:DWELlminutes?";
            // Goes through InnerGetDouble, which uses its own policy rather than the default
            // Policy.
            return InnerGetDouble(cmd);
        }
        /// <summary>
        /// 温度稳定时间	SOURce:TEMPerature: DWELlminutes，范围在0到60（min） 。
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse SetTemStabilityTime(double time)
        {
            string cmd = string.Format("SOURce:TEMPerature:DWELlminutes {0}", time);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 温度公差设置。
        /// </summary>
        /// <param name="t"></param>
        public iResponse SetControlDeviation(Temperature t)
        {
            // Only t.Value is sent. It is formatted by DataConverter.DoubleToICString with 7 as
            // the second argument, not by the culture formatting the other setters use.
            string cmd = "SOURce:TEMPerature:TARTolerance " + DataConverter.DoubleToICString(t.Value, 7);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询温度或湿度范围。
        /// </summary>
        /// <returns>返回优先查询结果（返回值为成功），若所有查询结果都为失败，则返回失败。</returns>
        public iResponse<HumitureRange> GetRange()
        {
            string cmd = string.Format("HUMiture:RANGe?");
            AnalyseReturnValueHandler<HumitureRange> handler =
                (string[] returnValue, out HumitureRange t) =>
                {
                    t = new HumitureRange();
                    string[] data = returnValue[0].Split(',');
                    // HUMiture:RANGe? needs at least six comma fields before HumitureRange.Parse
                    // runs. GetHostRange applies the same rule to DIAGnostic:RANGe?.
                    if (data.Length >= 6)
                    {
                        if (t.Parse(data))
                        {
                            return true;
                        }
                    }
                    return false;
                };
            return OnExecute(handler, cmd);
        }
        /// <summary>
        /// 设置温度范围。
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        /// <returns></returns>
        public iResponse SetTemRange(double lower, double upper)
        {
            // lower and upper go out in the given order. Nothing checks that lower is below upper.
            string cmd = string.Format("TEMPerature:RANGe {0},{1}", lower, upper);
            return OnExecuteCheckError(cmd);
        }

        

        /// <summary>
        /// 测试温度校准。
        /// </summary>
        public iResponse<ControllerCalibrationData> GetTemperatureCalibrationData()
        {
            string cmd = "CALibration:CONTroller:DATA:TEMPerature?";

            AnalyseReturnValueHandler<ControllerCalibrationData> handler =
                (string[] returnValue, out ControllerCalibrationData data) =>
                {
                    // ControllerCalibrationData.Parse receives the whole raw reply. A null result
                    // is the only case the handler treats as failure.
                    data = ControllerCalibrationData.Parse(returnValue[0]);
                    if (data == null)
                    {
                        return false;
                    }
                    return true;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设置温度校准值
        /// </summary>
        /// <param name="calibrationData"></param>
        public iResponse SetTemperatureCalibrationData(ControllerCalibrationData calibrationData)
        {
            // The argument is whatever calibrationData.ToString() produces. Setting and then
            // reading back round-trips only as far as ToString and ControllerCalibrationData.Parse
            // agree.
            string cmd = string.Format("CALibration:CONTroller:DATA:TEMPerature {0}", calibrationData.ToString());
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 显示固件的版本号。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            string cmd = "DIAGnostic:VERSion?";
            // Returns the reply text as is, with no version parsing and no prefix check.
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 仪器型号 DIAGnostic:MODel?。函数返回值：1, CF-6xx Converter。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetModel()
        {
            string cmd = "DIAGnostic:MODel?";
            // Sends the same command as GetDevType. IsExist decides whether the device is present
            // from this reply.
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取控制固件版本号。
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_Controller()
        {
            string cmd = "SYSTem:VERSion? \"CONTroller:FIRMware\"";
            // Parsed by InnerGetiVersion, which only accepts versions whose prefix contains THC.
            // GetVersion_Controller sends the same command and returns the text unparsed.
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取控制固件版本号字符串。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_Controller()
        {
            string cmd = "SYSTem:VERSion? \"CONTroller:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取控制固件版本号。
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHardiVersion_Controller()
        {
            // This is the hardware counterpart of GetiVersion_Controller and is held to the same
            // THC prefix rule.
            string cmd = "SYSTem:VERSion? \"CONTroller:HARDware\"";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取控制固件版本号字符串。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_Controller()
        {
            string cmd = "SYSTem:VERSion? \"CONTroller:HARDware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取应用程序固件版本号。
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_Application()
        {
            // The application version goes through the same THC prefix rule as the controller
            // versions.
            string cmd = "SYSTem:VERSion? \"APPLication\"";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取下一个错误码和信息就从错误队列中删除该条信息。一旦被读出该信息就从错误队列中弹出了。
        /// </summary>
        /// <returns></returns>
        public iResponse QueryAndDelNextError()
        {
            List<iResult> results = new List<iResult>();
            // The query goes through the base non-query path, so the response carries the raw
            // iResult and no typed error value.
            iResult result = base.ExetuteNonQuery("SYSTem:ERRor:NEXT?");
            results.Add(result);
            return new iResponse(results);
        }

        /// <summary>
        /// 获取系统日期。
        /// </summary>
        /// <returns>系统日期。</returns>
        public iResponse<DateTime> GetSystemDate()
        {
            string cmd = "SYSTem:DATE?";
            AnalyseReturnValueHandler<DateTime> handler =
                (string[] returnValue, out DateTime result) =>
                {
                    // The year,month,day reply has its commas replaced by slashes.
                    // DateTime.TryParse then reads it with the current culture's rules.
                    string value = returnValue[0].Replace(",", "/");
                    result = DateTime.MinValue;
                    if (DateTime.TryParse(value, out result)) return true;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 同步系统日期。
        /// </summary>
        /// <param name="dateTime">日期时间。</param>
        public iResponse SetSystemDate(DateTime dateTime)
        {
            // Year, month and day are written without zero padding and joined by commas, the
            // reverse of the parsing in GetSystemDate.
            string dateString = dateTime.Year + "," + dateTime.Month + "," + dateTime.Day;
            return OnExecuteCheckError("SYSTem:DATE " + dateString);
        }

        /// <summary>
        /// 获取系统时间。
        /// </summary>
        /// <returns>系统时间。</returns>
        public iResponse<DateTime> GetSystemTime()
        {
            string cmd = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> handler =
                (string[] returnValue, out DateTime result) =>
                {
                    // For example, the reply "12,30,45" becomes "12:30:45". TryParse fills in
                    // today's date for a time-only string, so only the time part of the result
                    // comes from the device.
                    string value = returnValue[0].Replace(",", ":");
                    result = DateTime.MinValue;
                    if (DateTime.TryParse(value, out result)) return true;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 同步系统时间。
        /// </summary>
        /// <param name="dateTime">日期时间。</param>
        public iResponse SetSystemTime(DateTime dateTime)
        {
            // A time of 9:05:07 is sent as "SYSTem:TIME 9,5,7", with no padding.
            string timeString = dateTime.Hour + "," + dateTime.Minute + "," + dateTime.Second;
            return OnExecuteCheckError("SYSTem:TIME " + timeString);
        }

        /// <summary>
        /// 制造日期。
        /// </summary>
        /// <param name="dateTime">日期时间。</param>
        public iResponse SetManufactureDate(DateTime dateTime)
        {
            // Unlike SetSystemDate, the parts are joined by hyphens and stored under the MfrDate
            // key of DIAGnostic:HOST. GetManufactureDate reads them back through the same key.
            string dateString = dateTime.Year + "-" + dateTime.Month + "-" + dateTime.Day;
            return OnExecuteCheckError("DIAGnostic:HOST MfrDate," + dateString);
        }

        /// <summary>
        /// 获取设备生产出厂时间。
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            string cmd = "DIAGnostic:HOST? MfrDate";
            AnalyseReturnValueHandler<DateTime> handler =
                (string[] returnValue, out DateTime result) =>
                {
                    // On failure TryParse replaces the MaxValue start with DateTime.MinValue, so a
                    // failed parse yields MinValue and false.
                    result = DateTime.MaxValue;
                    if (DateTime.TryParse(returnValue[0], out result)) return true;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 查询系统的日期和时间。
        /// </summary>
        /// <returns>系统日期和时间。</returns>
        public iResponse<DateTime> GetSystemDateTime()
        {
            string dateCmd = "SYSTem:DATE?";
            string timeCmd = "SYSTem:TIME?";

            AnalyseReturnValueHandler<DateTime> handler =
                (string[] returnValue, out DateTime result) =>
                {
                    // Both replies are joined into one string: the date with commas turned into
                    // slashes, a space, then the time with commas turned into colons. For example,
                    // "12,30,45" becomes "12:30:45" after the date part.
                    string value = returnValue[0].Replace(",", "/") + " " + returnValue[1].Replace(",", ":");
                    result = DateTime.MinValue;
                    if (DateTime.TryParse(value, out result)) return true;
                    return false;
                };
            // Both commands are passed in one OnExecute call. The handler reads the date reply at
            // index 0 and the time reply at index 1, matching the order dateCmd and timeCmd are
            // given.
            return OnExecute(handler, 2, dateCmd, timeCmd);
        }

        /// <summary>
        /// 设置系统的日期和时间（年月日+时分秒）。
        /// </summary>
        /// <param name="dateTime">日期时间。</param>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            // DateTime.ToString() without a format uses the current culture's general pattern. The
            // quoted text sent to SYSTem:RTC therefore changes with the machine's culture.
            return OnExecuteCheckError("SYSTem:RTC \"" + dateTime.ToString() + "\"");
        }

        /// <summary>
        /// 控制器的实时时钟（RTC）测试函数。
        /// </summary>
        /// <param name="time">设置的时间。</param>
        /// <returns>返回文件：true-时钟更新成功，false-时钟更新失敗。</returns>
        public bool RTCCheck(DateTime time)
        {
            // The result of the set is not checked. Success is judged only from the time read
            // back.
            SetSystemDateTime(time);
            iResponse<DateTime> gettime = GetSystemDateTime();
            // Passes only when the device clock differs from the local clock by more than 0 and
            // less than 20 seconds. The time argument is not part of this comparison, and a
            // reading exactly equal to DateTime.Now returns false.
            if (Math.Abs((gettime.Result - DateTime.Now).TotalSeconds) < TimeSpan.FromSeconds(20.0).TotalSeconds &&
                Math.Abs((gettime.Result - DateTime.Now).TotalSeconds) > TimeSpan.FromSeconds(0.0).TotalSeconds)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置键盘状态（锁定或解锁）。
        /// </summary>
        /// <param name="state">状态。OpenCloseState.Open-锁定。OpenCloseState.Close-解锁。</param>
        /// <returns>操作结果。</returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Before sending, the current lock state is read. If the device is already in the
            // requested state, that check's response is returned and no KLOCk command goes out.
            List<iResult> results = new List<iResult>();

            iResponse lockedInfo;
            //锁定键盘。
            string pra = string.Empty;
            if (state == OpenCloseState.Open)
            {
                // IsKeyboardLocked succeeds only when the state reads Open, which this method
                // treats as the locked state.
                lockedInfo = IsKeyboardLocked();
                if (lockedInfo.IsCorrect)
                    return lockedInfo;
                pra = "1";
                results.AddRange(lockedInfo.Content);
            }
            else if (state == OpenCloseState.Close)
            {
                lockedInfo = IsKeyboardUnlocked();
                if (lockedInfo.IsCorrect)
                    return lockedInfo;
                pra = "0";
                results.AddRange(lockedInfo.Content);
            }
            else
            {
                // Unknown, or any other value, is rejected with Fault4000 and nothing is sent.
                return new iResponse(results, iErrorCode.Fault4000);
            }


            // Open sends 1 and Close sends 0, so this is the only exchange when the state had to
            // change.
            string cmd = "SYSTem:KLOCk " + pra;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 锁定键盘。
        /// </summary>
        /// <returns>操作结果。</returns>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// 解锁键盘。
        /// </summary>
        /// <returns>操作结果。</returns>
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        /// <summary>
        /// 获取键盘锁定状态。
        /// </summary>
        /// <returns>信息。</returns>
        public iResponse<OpenCloseState> GetKeyboardState()
        {
            string cmd = "SYSTem:KLOCk?";
            // InnerGetOpenCloseState already maps 1, ON and RUNNING to Open and 0, OFF and EXITED
            // to Close. The switch writes back the same values, so Unknown passes through
            // unchanged.
            iResponse<OpenCloseState> state = InnerGetOpenCloseState(cmd);
            switch (state.Result)
            {
                case OpenCloseState.Close:
                    state.Result = OpenCloseState.Close;
                    break;
                case OpenCloseState.Open:
                    state.Result = OpenCloseState.Open;
                    break;
            }
            return state;
        }

        /// <summary>
        /// 获取键盘是否锁定。
        /// </summary>
        /// <returns>信息。</returns>
        public iResponse IsKeyboardLocked()
        {
            // Returns a plain success when the state reads Open, Fault3003 when it reads Close,
            // and the query's own error code when the read fails. The exchanged results are
            // carried along in every case.
            iResponse<OpenCloseState> state = GetKeyboardState();
            if (state.IsCorrect)
            {
                if (state.Result == OpenCloseState.Open)
                    return new iResponse(state.Content);
                return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            return new iResponse(state.Content, state.ErrorCode);
        }

        /// <summary>
        /// 获取键盘是否解锁。
        /// </summary>
        /// <returns></returns>
        public iResponse IsKeyboardUnlocked()
        {
            // Mirrors IsKeyboardLocked: success only for Close, Fault3003 for Open, and the read's
            // error code otherwise.
            iResponse<OpenCloseState> state = GetKeyboardState();
            if (state.IsCorrect)
            {
                if (state.Result == OpenCloseState.Close)
                    return new iResponse(state.Content);
                return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            return new iResponse(state.Content, state.ErrorCode);
        }

        /// <summary>
        /// 查询背光是否打开
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GeLightState()
        {
            string cmd = "SYSTem:LIGHT?";
            // Uses the same pass-through mapping as GetKeyboardState, so the words ON, OFF,
            // RUNNING and EXITED are accepted as well as digits.
            iResponse<OpenCloseState> state = InnerGetOpenCloseState(cmd);
            switch (state.Result)
            {
                case OpenCloseState.Close:
                    state.Result = OpenCloseState.Close;
                    break;
                case OpenCloseState.Open:
                    state.Result = OpenCloseState.Open;
                    break;
            }
            return state;
        }

        /// <summary>
        /// 打开关闭背光
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetLightState(OpenCloseState state)
        {
            string cmd = string.Empty;
            if (state == OpenCloseState.Open)
            {
                cmd = "1";
            }
            else if (state == OpenCloseState.Close)
            {
                cmd = "0";
            }
            else
            {
                // Unknown gets Fault4000 with an empty result list and nothing is sent. The beeper
                // and Wi-Fi setters instead send 0 for any state that is not Open.
                List<iResult> results = new List<iResult>();
                return new iResponse(results, iErrorCode.Fault4000);
            }
            string lightCmd = "SYSTem:LIGHT " + cmd;
            return OnExecuteCheckError(lightCmd);
        }

        /// <summary>
        /// 查询音量
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetVolume()
        {
            string cmd = "SYSTem:VOLume?";
            // InnerGetInt32 uses Convert.ToInt32, so a non-numeric reply throws a FormatException
            // instead of returning a failed response.
            return InnerGetInt32(cmd);
        }

        /// <summary>
        /// 修改音量
        /// </summary>
        /// <param name="vol"></param>
        /// <returns></returns>
        public iResponse SetVolume(int vol)
        {
            string cmd = string.Format("SYSTem:VOLume {0}", vol);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 警告蜂鸣器开关操作。
        /// </summary>
        /// <returns></returns>
        public iResponse SetPrompt(OpenCloseState switchState)
        {
            string pra = "0";
            if (switchState == OpenCloseState.Open)
                pra = "1";
            string state = string.Format("SYSTem:BEEPer:ALARm {0}", pra);
            return OnExecuteCheckError(state);
        }

        /// <summary>
        /// 键盘按键蜂鸣器开关操作。
        /// </summary>
        /// <returns></returns>
        public iResponse SetKeyTone(OpenCloseState switchState)
        {
            string pra = "0";
            if (switchState == OpenCloseState.Open)
                pra = "1";
            string state = string.Format("SYSTem:BEEPer:TOUCh {0}", pra);
            return OnExecuteCheckError(state);
        }

        /// <summary>
        /// wi-fi模块的开关。
        /// </summary>
        /// <returns></returns>
        public iResponse SetWifiState(OpenCloseState switchState)
        {
            string pra = "0";
            if (switchState == OpenCloseState.Open)
                pra = "1";
            string state = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:STATe {0}", pra);
            return OnExecuteCheckError(state);
        }

        /// <summary>
        /// 大电源设备支持wi-fi模块的开关命令查询。
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiState()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:STATe?";
            return InnerGetOpenCloseState(cmd);
        }

        /// <summary>
        /// 修改无线网卡ip地址
        /// </summary>
        /// <returns></returns>
        public iResponse SetWifiIPAddress(string IPaddress)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:ADDRess{0}", IPaddress);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询无线网卡ip地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWifiIPAddress()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:ADDRess?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 修改无线网卡子网掩码
        /// </summary>
        /// <returns></returns>
        public iResponse SetWifiMask(string IPaddress)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:MASK {0}?", IPaddress);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 查询无线网卡子网掩码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWifiMask()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:MASK?";
            return InnerGetString(cmd);
        }
        /// <summary>
        /// 网关地址
        /// </summary>
        /// <returns></returns>
        public iResponse SetWifiGateway(string IPaddress)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:GATeway {0}", IPaddress);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询网关地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWifiGateway()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:GATeway?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 打开或关闭动态ip地址分配（dhcp）
        /// </summary>
        /// <returns></returns>
        public iResponse<string> SetWifiDhcp(OpenCloseState switchState)
        {
            string state = "0";
            if (switchState == OpenCloseState.Open) state = "1";
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe {0}", state);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 查询动态ip地址分配（dhcp）开关
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiDhcp()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe?";
            return InnerGetOpenCloseState(cmd);
        }

        /// <summary>
        /// 搜索周围的热点，返回搜索到的热度，使用逗号分割。
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiSSID()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:SSID?";
            return InnerGetOpenCloseState(cmd);
        }

        /// <summary>
        /// 连接WIFi的热点上
        /// </summary>
        /// <param name="ssid"></param>
        /// <param name="encryptionMode"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public iResponse ConnectWifiToHotspot(string ssid, string encryptionMode, string password)
        {
            // ssid and password are wrapped in double quotes and encryptionMode is not. All three
            // are inserted exactly as given.
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:CONNect \"{0}\",{1},\"{2}\"", ssid, encryptionMode, password);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询连网状态
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetConnectWifiState()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:CONNect?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 断开WIFi的连接
        /// </summary>
        /// <returns></returns>
        public iResponse DisconnectWifiConnection()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DISConnect";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询WIFi信号的强弱
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetWifiDBM()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DBM?";
            AnalyseReturnValueHandler<int> handler =
                (string[] returnValue, out int result) =>
                {
                    // int.TryParse leaves result at 0 when the reply is not an integer, and the
                    // handler then reports failure.
                    if (int.TryParse(returnValue[0], out result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 查询DHCP是否打开
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDHCPState()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:DHCP?";
            return InnerGetOpenCloseState(cmd);
        }

        /// <summary>
        /// 打开关闭DHCP
        /// </summary>
        /// <param name="switchState"></param>
        /// <returns></returns>
        public iResponse SetDHCPState(OpenCloseState switchState)
        {
            string state = "0";
            if (switchState == OpenCloseState.Open) state = "1";
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:DHCP {0}", state);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询IP地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthemetIPAddress()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess?";
            return InnerGetString(cmd);
        }
        /// <summary>
        /// 配置静态IP地址
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <returns></returns>
        public iResponse SetStaticEthemetIPAddress(string ipaddress)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess {0}", ipaddress);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询子网路掩码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthemetMASK()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:MASK?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 配置静态子网路掩码
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public iResponse SetStaticEthemetMASK(string mask)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:MASK {0}", mask);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询网关
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthemetGateway()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:GATeway?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置默认网关
        /// </summary>
        /// <returns></returns>
        public iResponse<string> SetStaticEthemetGateway(string gateway)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:GATeway {0}", gateway);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 查询蓝牙开关状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetBluetoothState()
        {
            string cmd = "SYSTem:COMMunicate:BLUEtooth:STATe?";

            AnalyseReturnValueHandler<OpenCloseState> handler =
                (string[] returnValue, out OpenCloseState result) =>
                {
                    int state;
                    if (int.TryParse(returnValue[0], out state))
                    {
                        // Any integer other than 1, negative values included, maps to Close. Only
                        // text that is not an integer gives Unknown.
                        if (state == 1) { result = OpenCloseState.Open; } else { result = OpenCloseState.Close; }

                        return true;
                    }
                    else
                    {
                        result = OpenCloseState.Unknown;
                        return false;
                    }
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设置蓝牙开关状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetBluetoothState(OpenCloseState state)
        {
            string cmd;
            if (state == OpenCloseState.Open) { cmd = string.Format("SYSTem:COMMunicate:BLUEtooth:STATe {0}", 1); }
            else { cmd = string.Format("SYSTem:COMMunicate:BLUEtooth:STATe {0}", 0); }

            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取蓝牙设备名称
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBluetoothName()
        {
            string cmd = "SYSTem:COMMunicate:BLUEtooth:NAMe?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置蓝牙设备名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public iResponse SetBluetoothName(string name)
        {
            // name is not quoted, so it goes out exactly as typed. SetHostName follows the same
            // rule.
            string cmd = string.Format("SYSTem:COMMunicate:BLUEtooth:NAMe {0}", name);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 初始化注册表。
        /// </summary>
        /// <returns></returns>
        public iResponse InitiateRegistry()
        {
            string cmd = "SYSTem:REGistry:INITiate";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 写入注册表。
        /// </summary>
        /// <param name="path">密钥路径。</param>
        /// <param name="keyName">密钥名称。</param>
        /// <param name="keyValue">密钥值。</param>
        /// <param name="type">类型（0,字符串类型；1,DWORD ；2,字节数组）。</param>
        /// <returns></returns>
        public iResponse SetKeyValuesRegistry(string path, string keyName, string keyValue, string type)
        {
            // path, keyName and keyValue are quoted. type goes out bare as the 0, 1 or 2 code from
            // the summary.
            string cmd = string.Format("SYSTem:REGistry:DATA\"{0}\",\"{1}\",\"{2}\",{3}", path, keyName, keyValue, type);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 读取注册表。
        /// </summary>
        /// <param name="path">密钥路径。</param>
        /// <param name="keyName">密钥名称。</param>
        /// <returns></returns>
        public iResponse<string> GetKeyValuesRegistry(string path, string keyName)
        {
            string cmd = string.Format("SYSTem:REGistry:DATA? \"{0}\",\"{1}\"", path, keyName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 删除注册表。
        /// </summary>
        /// <param name="path">密钥路径。</param>
        /// <param name="keyName">密钥名称。</param>
        /// <returns></returns>
        public iResponse DelKeyValuesRegistry(string path, string keyName)
        {
            string cmd = string.Format("SYSTem:REGistry:DELete\"{0}\",\"{1}\"", path, keyName);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        ///  注册表状态存入fla 文件
        /// </summary>
        /// <param name="keyName">文件名称</param>
        /// <returns></returns>
        public iResponse<string> SaveRegistry(string keyName)
        {
            string cmd = string.Format("SYSTem:REGistry:SAVE {0}", keyName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置控温温度小数点后显示的个数。
        /// </summary>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public iResponse SetInnerTemperatureDisplayDecimals(int decimals)
        {
            string cmd = string.Format("DISPlay:DECimals:CONTrol {0}", decimals);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取所有log文件目录。
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetAllLog()
        {
            string cmd = "TRACe:CATalog?";
            AnalyseReturnValueHandler<string[]> handler =
                (string[] returnValue, out string[] result) =>
                {
                    // An empty reply gives a null array and a failed parse. Otherwise every
                    // comma-separated entry is returned, empty ones included.
                    if (returnValue[0] != string.Empty)
                    {
                        result = returnValue[0].Split(',');
                        return true;
                    }
                    result = null;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取日志记录的数据。
        /// </summary>
        /// <param name="number">目录编号trace1.log或者trace2.log或trace3.log</param>
        /// <returns></returns>
        public iResponse<string> GetLogData(int number)
        {
            // number is placed directly after TRACe, so 2 sends "TRACe2:DATA?". No range check is
            // made.
            string cmd = string.Format("TRACe{0}:DATA?", number);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 启动温度日志记录。
        /// </summary>
        /// <returns></returns>
        public iResponse StartLogging()
        {
            string cmd = "TRACe:STARt";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 停止温度日志记录。
        /// </summary>
        /// <returns></returns>
        public iResponse StopLogging()
        {
            string cmd = "TRACe:STOP";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取温度日志记录状态。
        /// </summary>
        /// <returns>温度日志记录状态。</returns>
        public iResponse<string> GetLogState()
        {
            string cmd = "TRACe:STATe?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取设备是否显示到了主界面。
        /// </summary>
        /// <returns>操作结果。true-成功。false-失败。</returns>
        public iResponse<bool> GetDeviceIsShowMainForm()
        {
            List<iResult> results = new List<iResult>();
            //① 通过主动获取SCPI命令集判断是否支持该命令。
            string commandRegx = @"^DISPlay:HOME\?$";
            // The iResults of the support check and of the query are collected in results, so the
            // caller sees both exchanges in one response.
            iResponse<bool> supportResponse = IsSupportedCommand(commandRegx);
            results.AddRange(supportResponse.Content);
            //软件操作异常。
            if (!supportResponse.IsCorrect)
            {
                // If the support check itself fails, its error code is returned before the query
                // is sent.
                return new iResponse<bool>(results, supportResponse.ErrorCode);
            }
            //文档中说明暂不支持该命令。
            if (!supportResponse.Result)
            {
                // When the check runs but reports the command as unsupported, the method stops
                // with Fault6000 and sends nothing more.
                return new iResponse<bool>(results, iErrorCode.Fault6000);
            }

            //② 发送SCPI命令到设备，并获取返回值。
            string cmd = "DISPlay:HOME?";
            AnalyseReturnValueHandler<bool> handler =
            (string[] returnValue, out bool result) =>
            {
                // Only "0" and "1" are valid replies. Anything else is a failed parse with result
                // set to false.
                if (returnValue[0].Equals("0"))
                {
                    result = false;
                    return true;
                }
                if (returnValue[0].Equals("1"))
                {
                    result = true;
                    return true;
                }
                result = false;
                return false;
            };

            iResponse<bool> response = OnExecute(handler, cmd);
            results.AddRange(response.Content);

            //软件操作异常。
            if (!response.IsCorrect)
            {
                return new iResponse<bool>(results, response.ErrorCode);
            }

            // On success the parsed bool becomes the response value, alongside every collected
            // result.
            return new iResponse<bool>(results, response.Result);
        }

        /// <summary>
        /// 去设备主界面。
        /// </summary>
        /// <returns>操作结果。true-成功。false-失败。</returns>
        public iResponse SetDeviceGoBackToMainForm()
        {
            List<iResult> results = new List<iResult>();
            //① 通过主动获取SCPI命令集判断是否支持该命令。
            string commandRegx = @"^DISPlay:HOME$";
            // Without the trailing ? the anchored pattern checks for the command form rather than
            // the query form.
            iResponse<bool> supportResponse = IsSupportedCommand(commandRegx);
            results.AddRange(supportResponse.Content);
            //软件操作异常。
            if (!supportResponse.IsCorrect)
            {
                return new iResponse(results, supportResponse.ErrorCode);
            }
            //文档中说明暂不支持该命令。
            if (!supportResponse.Result)
            {
                return new iResponse(results, iErrorCode.Fault6000);
            }

            //② 发送SCPI命令到设备，并获取返回值。
            string cmd = "DISPlay:HOME";
            // Uses its own iPolicy, with 5000 as the first argument and no postfix list, instead
            // of the default Policy.
            iResponse response = OnExecuteCheckError(new iPolicy(5000, 100, 1), cmd);
            results.AddRange(response.Content);
            //操控器操作异常。
            if (!response.IsCorrect)
            {
                return new iResponse(results, response.ErrorCode);
            }

            return new iResponse(results);
        }

        /// <summary>
        /// 主控板存储器大小。
        /// </summary>
        /// <returns></returns>
        public iResponse<int[]> MemorySize()
        {
            string cmd = "MMEMory:FREE:ALL?";
            AnalyseReturnValueHandler<int[]> handler =
                (string[] returnValue, out int[] result) =>
                {
                    // At least two comma fields are needed. The two-element array is allocated
                    // even when parsing fails, and Convert.ToInt32 throws on non-numeric fields
                    // instead of returning false.
                    string[] data = returnValue[0].Split(',');
                    result = new int[2];
                    if (data.Length >= 2)
                    {
                        result[0] = Convert.ToInt32(data[0]); ;
                        result[1] = Convert.ToInt32(data[1]);
                        return true;
                    }
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 插入外部存储器容量大小。
        /// </summary>
        /// <param name="diskName">外部存储器类型。eg\\hard disk存储器类型为硬盘，\\Storage_Card存储器类型为SD卡。</param>
        /// <returns></returns>
        public iResponse<int[]> DiskSize(string diskName)
        {
            string cmd = string.Format("MMEMory:DISK:FREE? {0}", diskName);
            AnalyseReturnValueHandler<int[]> handler =
                (string[] returnValue, out int[] result) =>
                {
                    string[] data = returnValue[0].Split(',');
                    // Uses the same two-field parsing and the same exception behaviour as
                    // MemorySize. Only the disk name in the command differs.
                    result = new int[2];
                    if (data.Length >= 2)
                    {
                        result[0] = Convert.ToInt32(data[0]); ;
                        result[1] = Convert.ToInt32(data[1]);
                        return true;
                    }
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 内存中的文件和目录。
        /// </summary>
        /// <param name="directotyName">目录名。</param>
        /// <returns></returns>
        public iResponse<string[]> MemoryCatalog(string directotyName)
        {
            string cmd;
            // An empty name sends the query with no argument. Any other value, null included, is
            // put in quotes; null formats as an empty pair of quotes.
            if (directotyName == "")
            {
                cmd = string.Format("MMEMory:CATalog? ");
            }
            else
            {
                cmd = string.Format("MMEMory:CATalog? \"{0}\"", directotyName);
            }

            AnalyseReturnValueHandler<string[]> handler =
                (string[] returnValue, out string[] result) =>
                {
                    string[] data = returnValue[0].Split(',');
                    // The first field is skipped and the rest are read in groups of three joined
                    // by spaces. For example, seven fields give two entries, built from fields 1
                    // to 3 and 4 to 6.
                    result = new string[data.Length / 3];
                    // With fewer than four fields there is no full entry after the leading field,
                    // so the handler fails.
                    if (data.Length >= 4)
                    {
                        for (int i = 0; i < data.Length / 3; i++)
                        {
                            result[i] = data[i * 3 + 1] + " " + data[i * 3 + 2] + " " + data[i * 3 + 3];
                        }
                        return true;
                    }
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 文件是否存在。
        /// </summary>
        /// <param name="filename">文件名。</param>
        /// <returns></returns>
        public iResponse<bool> QueryfileExists(string filename)
        {
            string cmd = string.Format("MMEMory:EXISt:FILE? \"{0}\"", filename);

            AnalyseReturnValueHandler<bool> handler =
                (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any letter case and
                        // throws on other text such as "1". QueryDirectoryExists and USBdriveState
                        // share this rule.
                        result = Convert.ToBoolean(returnValue[0]);
                        return true;
                    }
                    result = false;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 目录是否存在。
        /// </summary>
        /// <param name="directoryName">目录名称。</param>
        /// <returns></returns>
        public iResponse<bool> QueryDirectoryExists(string directoryName)
        {
            string cmd = string.Format("MMEMory:EXISt:DIREctory? \"{0}\"", directoryName);

            AnalyseReturnValueHandler<bool> handler =
                (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        result = Convert.ToBoolean(returnValue[0]);
                        return true;
                    }
                    result = false;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 写数据写数据。
        /// </summary>
        /// <param name="filename">文件名。</param>
        /// <param name="data">数据转化为字符串的数据</param>
        /// <param name="seat">读取数据的起始位置</param>
        /// <returns></returns>
        public iResponse<string> WriteDataToFile(string filename, string data, string seat)
        {
            // Only filename is quoted. data and seat go out exactly as given.
            string cmd = string.Format("MMEMory:DATA \"{0}\",{1},{2}", filename, data, seat);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取文件数据。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public iResponse<string> GetFileData(string fileName)
        {
            string cmd = string.Format("MMEMory:DATA? \"{0}\"", fileName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 将文件解压到指定目录。
        /// </summary>
        /// <param name="filename">文件名。</param>
        /// <param name="path">文件路径。</param>
        /// <param name="password">解压密钥</param>
        /// <param name="filesize">文件大小。</param>
        /// <returns></returns>
        public iResponse UnzipfileSpecifiedDirectory(string filename, string path, string password, int filesize)
        {
            string cmd = string.Format("MMEMory:UNPAck \"{0}\",\"{1}\",\"{2}\"", filename, path, password);
            // The first policy value grows by 15000 per unit of filesize; for example, filesize 4
            // gives 60000. The other two policy arguments are 200 and 3, where the default Policy
            // uses 100 and 1.
            int timeout = filesize * 15 * 1000;
            return OnExecuteCheckError(new iPolicy(timeout, 200, 3), cmd);
        }

        /// <summary>
        /// 删除文件。
        /// </summary>
        /// <param name="fileName">文件名。</param>
        /// <returns></returns>
        public iResponse<string> Delfile(string fileName)
        {
            string cmd = string.Format("MMEMory:DELete \"{0}\"", fileName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 配置文件写值。
        /// </summary>
        /// <param name="fileName">文件名。</param>
        /// <param name="data">data。</param>
        /// <returns></returns>
        public iResponse WriteDataInConfiguration(string fileName, string data)
        {
            string cmd = string.Format("MMEMory:VALue {0},{1}", fileName, data);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 配置文件获取值。
        /// </summary>
        /// <param name="fileName">文件名。</param>
        /// <param name="key">关键词。</param>
        /// <returns></returns>
        public iResponse<string> GetDataInConfiguration(string fileName, string key)
        {
            string cmd = string.Format("MMEMory:VALue?  \"{0}\",\"{1}\"", fileName, key);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 写文件由生成文件的crc计算码决定写入成功还是失败。。
        /// </summary>
        /// <param name="fileName">文件名。</param>
        /// <param name="data">数据。</param>
        /// <param name="crc">从主机生成文件得到的crc值，用来查询文件的正确性检验。</param>
        /// <returns></returns>
        public iResponse WriteFile(string fileName, string data, string crc)
        {
            // fileName, data and crc are joined with commas and none of them is quoted.
            string cmd = string.Format("MMEMory:FILE {0},{1},{2}", fileName, data, crc);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询文件的CRC计算码。
        /// </summary>
        /// <param name="fileName">文件名。</param>
        /// <param name="checkOut">数据采用16位CRC校验，数据加密，校验的多项式是X16+X12+X5+1；  校验完整性检测的方法如下： 通过重复上条命令。只要得到的CRC结果字和发送的相同就证明数据没有错。</param>
        /// <returns></returns>
        public iResponse CalculationFileCheckCode(string fileName, string checkOut)
        {
            // Although this is a query, it goes through OnExecuteCheckError, so the returned
            // iResponse carries no typed CRC value.
            string cmd = string.Format("MMEMory:CHECk? {0},{1}", fileName, checkOut);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询序列号。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            string cmd = "DIAGnostic:IDN?";
            AnalyseReturnValueHandler<string> handler =
                (string[] returnValue, out string result) =>
                {
                    string[] data = returnValue[0].Split(',');
                    if (data.Length >= 1)
                    {
                        // Takes only the first comma field of the DIAGnostic:IDN? reply, removes
                        // single quotes and trims spaces. Split always yields at least one
                        // element, so this branch is always taken.
                        result = data[0].Replace("'", "").Trim();
                        return true;
                    }
                    result = string.Empty;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设置序列号。
        /// </summary>
        /// <param name="SN">设备序列号。</param>
        /// <returns></returns>
        public iResponse SetSerialNumber(string SN)
        {
            // SN is appended without quotes, so spaces or commas in it reach the device as is.
            string cmd = "DIAGnostic:IDN " + SN;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询设备型号。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            string cmd = "DIAGnostic:MODel?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置设备型号。
        /// </summary>
        /// <param name="devType"></param>
        /// <returns></returns>
        public iResponse SetDevType(string devType)
        {
            string cmd = "DIAGnostic:MODel " + devType;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询标签值。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHostTagValues()
        {
            string cmd = "DIAGnostic:TAG?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置标签。
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public iResponse SetHostTagValues(string tag)
        {
            string cmd = string.Format("DIAGnostic:TAG {0}", tag);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询名称。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHostName()
        {
            string cmd = "DIAGnostic:NAME?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置名称。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public iResponse SetHostName(string name)
        {
            string cmd = string.Format("DIAGnostic:NAME {0}", name);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询设备GUID。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHostGuid()
        {
            string cmd = "DIAGnostic:GUID?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置设备GUID。
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public iResponse SetHostGuid(Guid guid)
        {
            // Guid.ToString() gives the default hyphenated 32-digit form.
            string cmd = string.Format("DIAGnostic:GUID {0}", guid.ToString());
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询自定义用户信息。
        /// </summary>
        /// <param name="keyName">关键词。eg:Settings、HostMfrInfo。</param>
        /// <returns></returns>
        public iResponse<string> GetHostCustomField(string keyName)
        {
            string cmd = string.Format("DIAGnostic:HOST? {0}", keyName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置自定义用户信息。
        /// </summary>
        /// <param name="keyName">为关键词。ERROR_NUM、Scanner、SerialNum、MfrName、ModelName、MfrDate、RevNum、ProductName等。</param>
        /// <param name="value">ERROR_NUM、Scanner、MfrName、ModelName、ProductName、SerialNum、RevNum、MfrDate、</param>
        /// <returns></returns>
        public iResponse SetHostCustomField(string keyName, string value)
        {
            // keyName and value are joined by a comma. SetManufactureDate uses this same command
            // with the MfrDate key.
            string cmd = string.Format("DIAGnostic:HOST {0},{1}", keyName, value);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 返回主机温度范围和湿度范围。
        /// </summary>
        /// <returns>返回优先查询结果（返回值为成功），若所有查询结果都为失败，则返回失败。</returns>
        public iResponse<HumitureRange> GetHostRange()
        {
            string cmd = string.Format("DIAGnostic:RANGe?");
            AnalyseReturnValueHandler<HumitureRange> handler =
                (string[] returnValue, out HumitureRange t) =>
                {
                    t = new HumitureRange();
                    string[] data = returnValue[0].Split(',');
                    if (data.Length >= 6)
                    {
                        if (t.Parse(data))
                        {
                            return true;
                        }
                    }
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设置温度设置温度的范围。
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        /// <returns></returns>
        public iResponse SetHostTemRange(double lower, double upper)
        {
            // Temperature and humidity limits are written by separate commands but read back
            // together by GetHostRange.
            string cmd = string.Format("DIAGnostic:TemRANGe {0},{1}", lower, upper);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置湿度设置湿度的范围。
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        /// <returns></returns>
        public iResponse SetHostHumRange(double lower, double upper)
        {
            string cmd = string.Format("DIAGnostic:HumRANGe {0},{1}", lower, upper);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取配置项的值。
        /// </summary>
        /// <param name="fileName">配置文件名。</param>
        /// <param name="section">配置项。</param>
        /// <param name="key">配置项的指定key。</param>
        /// <returns></returns>
        public iResponse<string> GetConfigurationFile(string fileName, string section, string key)
        {
            // All three parts are comma-separated and unquoted, so a section or key containing a
            // comma splits differently on the device.
            string cmd = string.Format("DIAGnostic:PROFile? {0},{1},{2}", fileName, section, key);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置配置项（文件中某项）的值。
        /// </summary>
        /// <param name="fileName">配置文件名。如：userpref.ini。</param>
        /// <param name="section">配置项。如：userpref.ini文件的配置项有：Settings、UserPrefs、DebouceSet。</param>
        /// <param name="key">配置项的指定key。如TimeMode等。</param>
        /// <param name="value">值。如0。</param>
        /// <returns></returns>
        public iResponse SetConfigurationFile(string fileName, string section, string key, string value)
        {
            string cmd = string.Format("DIAGnostic:PROFile {0},{1},{2},{3}", fileName, section, key, value);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 返回当前所有固件版本号。
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetHostSoftwareVersionNumberAll()
        {
            string cmd = "DIAGnostic:VERSion? ALL";
            AnalyseReturnValueHandler<string[]> handler =
                (string[] returnValue, out string[] result) =>
                {
                    result = null;
                    if (returnValue[0].Length > 0)
                    {
                        // This reply separates version entries with semicolons, not commas.
                        result = returnValue[0].Split(';');
                        return true;
                    }
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 返回固件版本号。
        /// </summary>
        /// <param name="fileName">版本号。如：Heaters、DAG、System等目录中的固件名。</param>
        /// <returns></returns>
        public iResponse<iVersion> GetHostSoftwareVersionNumberByName(string fileName)
        {
            string cmd = string.Format("DIAGnostic:VERSion? {0}", fileName);
            AnalyseReturnValueHandler<iVersion> handler =
                (string[] returnValue, out iVersion result) =>
                {
                    // Unlike InnerGetiVersion, there is no THC prefix check. Any reply
                    // SELVENOVersionToiVersion converts counts as success.
                    result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                    return true;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取版本信息如1.01.1.01。
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHostSoftwareVersionNumber()
        {
            // Held to the THC prefix rule of InnerGetiVersion. The ByName variant skips that rule.
            string cmd = "DIAGnostic:VERSion?";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 查询设备标识。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEquipmentVPID()
        {
            string cmd = "DIAGnostic:SYSTem:VPID?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置VPID（Visual across platforms id） 1--0x0100, 2--0x0100,3 --0x0400 4--0x0600，参数范围1--4。
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public iResponse SetEquipmentVPID(string label)
        {
            string cmd = string.Format("DIAGnostic:SYSTem:VPID {0}", label);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 恢复出厂设置。
        /// </summary>
        /// <param name="password">恢复出厂设置密码。</param>
        public iResponse ResetFactory(string password)
        {
            string cmd = string.Format("DIAGnostic:SYSTem:RESTore {0}", password);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取USB设备的物理位置。
        /// </summary>
        /// <returns></returns>
        public iResponse<List<string>> GetUSB_Location()
        {
            // Reuses the VPID query and reads its reply as two hexadecimal IDs. It then looks up
            // matching USB devices attached to this host.
            string cmd = "DIAGnostic:SYSTem:VPID?";
            AnalyseReturnValueHandler<List<string>> handler =
                (string[] returnValue, out List<string> result) =>
                {
                    result = new List<string>();
                    string[] ids = returnValue[0].Split(',');
                    // The first field is taken as the product ID and the second as the vendor ID.
                    // USBDevice.Find is called with them in vid, pid order.
                    string sPID = ids[0];
                    string sVID = ids[1];
                    ushort vid;
                    ushort pid;
                    // Both IDs are parsed as hexadecimal digits with the invariant culture.
                    // AllowHexSpecifier does not accept a 0x prefix, so for example "0100" parses
                    // to 256.
                    if (ushort.TryParse(sVID, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid)
                        && ushort.TryParse(sPID, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid))
                    {
                        List<DeviceProperties> pProperties = new List<DeviceProperties>();
                        bool find = false;
                        // USBDevice.Find fills pProperties. Each distinct DeviceLocation is added
                        // once, so several matching devices give several locations.
                        if (USBDevice.Find(vid, pid, ref pProperties))
                        {
                            foreach (DeviceProperties device in pProperties)
                            {
                                if (!result.Contains(device.DeviceLocation))
                                {
                                    result.Add(device.DeviceLocation);
                                    find = true;
                                }
                            }
                            if (!find)
                            {
                                result.Add(pProperties[0].DeviceLocation);
                            }
                            return true;
                        }
                    }
                    return false;
                };

            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取指定固件数据。
        /// </summary>
        /// <param name="fileName">指定文件名。</param>
        /// <returns></returns>
        public iResponse<string> DataReadtoStorageCard(string fileName)
        {
            // The file name is placed under the \Storage_Card\ folder and the whole path is
            // quoted.
            string cmd = string.Format("MMEMory:DATA? \"\\Storage_Card\\{0}\"", fileName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取SD卡的连接状态。
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> StorageCardState()
        {
            string cmd = "MMEMory:EXISt:DIREctory? \"\\Storage_Card\"";

            AnalyseReturnValueHandler<bool> handler =
                (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        // Only the exact upper-case text TRUE counts as true here.
                        // QueryDirectoryExists and USBdriveState read the same kind of reply with
                        // Convert.ToBoolean instead.
                        if (returnValue[0] == "TRUE")
                            result = true;
                        else
                            result = false;
                        return true;
                    }
                    result = false;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取U盘驱动器的连接状态。
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> USBdriveState()
        {
            string cmd = "MMEMory:EXISt:DIREctory? \"\\Hard Disk\"";

            AnalyseReturnValueHandler<bool> handler =
                (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        result = Convert.ToBoolean(returnValue[0]);
                        return true;
                    }
                    result = false;
                    return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取wifi的mac地址。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWiFiAddress()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:MAC?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取以太网的物理地址。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthernetAddress()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:PHYSicaladdress?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// Probes once for echo support. IsSupportECHO is only ever set to true here and never
        /// reset, so a failed or unmatched probe leaves the previous value in place.
        /// </summary>
        public override void Initialize()
        {
            //获取是否支持echo
            string cmd = "255:R:OVER";
            iResponse<string> queryEchoResponse = this.InnerGetString(cmd);
            if (queryEchoResponse.IsCorrect)
            {
                // The reply is split on colons and needs at least four parts: the second must be
                // F, the third OVER, and the fourth must contain ECHO anywhere. Extra parts are
                // ignored.
                string[] cs = queryEchoResponse.Result.Split(':');
                if (cs.Length > 3)
                {
                    if(cs[1] == "F" && cs[2] == "OVER")
                    {
                        if (cs[3].Contains("ECHO"))
                        {
                            this.IsSupportECHO = true;
                        }
                    }
                }
            }
        }

        public override bool IsExist()
        {
            // Identification uses the DIAGnostic:MODel? reply. Any communication failure counts as
            // the device not being present.
            iResponse<String> idnprefix = GetModel();
            if (idnprefix.IsCorrect)
            {
                // Identification relies on the model reply containing "EvraRio",
                // case-sensitively.
                if (IsCF617(idnprefix.Result))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override String GetName()
        {
            // A successful read also replaces Name, overwriting the CF617 default. On failure Name
            // keeps its value and an empty string is returned.
            iResponse<String> name = GetDevType();
            if (name.IsCorrect)
            {
                Name = name.Result;
                return name.Result;
            }
            else
                return string.Empty;
        }

        public override string GetSN()
        {
            // Follows the same pattern for SN, using the first field of the IDN reply as
            // GetSerialNumber extracts it.
            iResponse<String> sn = GetSerialNumber();
            if (sn.IsCorrect)
            {
                SN = sn.Result;
                return sn.Result;
            }
            else
                return string.Empty;
        }

        private bool IsCF617(string versionPrefix)
        {
            if (versionPrefix.Contains("EvraRio"))
                return true;
            else
                return false;
        }

        private iResponse<String> InnerGetString(params string[] cmd)
        {
            // Uses the handler-less OnExecute overload, which yields an iResponse<string>. Every
            // query that returns raw text goes through here with the default Policy.
            return OnExecute(cmd);
        }

        private iResponse<int> InnerGetInt32(params string[] cmd)
        {
            AnalyseReturnValueHandler<int> handler =
                (string[] returnValue, out int result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        // Convert.ToInt32 throws a FormatException on non-numeric text. Only an
                        // empty reply gives the false return.
                        result = Convert.ToInt32(returnValue[0]);
                        return true;
                    }
                    result = 0;
                    return false;
                };

            // Each numeric helper builds a fresh policy with 5000 as the first argument but keeps
            // the default Policy's Eof, so reply termination matches the other exchanges.
            iPolicy policy = new iPolicy(5000, 100, 1, Policy.Eof);
            return OnExecute(handler, policy, cmd);
        }

        private iResponse<double> InnerGetDouble(params string[] cmd)
        {
            AnalyseReturnValueHandler<double> handler =
                    (string[] returnValue, out double result) =>
                    {
                        if (returnValue[0].Length > 0)
                        {
                            // The conversion's own success flag is ignored. Any non-empty reply is
                            // reported as parsed, with result holding whatever ICStringToDouble
                            // wrote.
                            DataConverter.ICStringToDouble(returnValue[0], out result);
                            return true;
                        }
                        result = 0;
                        return false;
                    };
            iPolicy policy = new iPolicy(5000, 100, 1, Policy.Eof);
            return OnExecute(handler, policy, cmd);
        }

        private iResponse<bool> InnerGetBoolean(params string[] cmd)
        {
            AnalyseReturnValueHandler<bool> handler =
                (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        // Only the exact text "1" is true. "ON" or "TRUE" give false while still
                        // counting as parsed.
                        result = returnValue[0].Equals("1");
                        return true;
                    }
                    result = false;
                    return false;
                };
            iPolicy policy = new iPolicy(5000, 100, 1, Policy.Eof);
            return OnExecute(handler, policy, cmd);
        }

        private iResponse<iVersion> InnerGetiVersion(string cmd)
        {
            AnalyseReturnValueHandler<iVersion> handler =
                (string[] returnValue, out iVersion result) =>
                {
                    // The prefix is upper-cased before the THC check, so lower-case prefixes pass
                    // too. A version whose prefix lacks THC is reported as a failed parse even
                    // though result is filled.
                    result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                    if (result.Prefix.ToUpper().Contains("THC"))
                        return true;
                    else
                        return false;
                };
            return OnExecute(handler, cmd);
        }


        private iResponse InnerSetParameter(string p, params string[] cmd)
        {
            // The check succeeds only when the first reply field equals p exactly, letter case
            // included.
            AnalyseReturnValueHandler_Check<string> handler = delegate (string[] returnValue, string parameter)
            { return returnValue[0] == parameter; };
            return OnExecute(handler, p, cmd);
        }

        private iResponse<OpenCloseState> InnerGetOpenCloseState(string cmd)
        {
            AnalyseReturnValueHandler<OpenCloseState> handler =
                (string[] returnValue, out OpenCloseState result) =>
                {
                    string value = returnValue[0];
                    // Digits are compared exactly and words after upper-casing, so "on", "Off" or
                    // "running" are accepted. Anything else, including values with surrounding
                    // spaces, gives Unknown and a failed parse.
                    if (value.Equals("1") || value.ToUpper().Equals("ON") || value.ToUpper().Equals("RUNNING"))
                    {
                        result = OpenCloseState.Open;
                        return true;
                    }
                    else if (value.Equals("0") || value.ToUpper().Equals("OFF") || value.ToUpper().Equals("EXITED"))
                    {
                        result = OpenCloseState.Close;
                        return true;
                    }
                    else
                    {
                        result = OpenCloseState.Unknown;
                        return false;
                    }
                };
            return OnExecute(handler, cmd);
        }

        #endregion
    }
}
