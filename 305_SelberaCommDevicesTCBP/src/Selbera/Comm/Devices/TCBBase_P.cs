/*
 * Wraps a temperature-control instrument reached over TCP/IP, a serial port, USB or a supplied
 * ICommClient, and turns each public call into one or more newline-terminated text commands whose
 * replies are parsed into typed results. Every constructor ends in ConstructDefaultInfo, which
 * sets the terminator, the default Policy and the UTF-8 encoding that all later calls share.
 * Getters pass a command and a parse delegate to the inherited OnExecute family; setters mostly go
 * through OnExecuteCheckError. The private Inner helpers at the end hold the common reply formats,
 * and GetUnitByID and GetUnitID translate between numeric unit codes and Unit values. Binary
 * controller requests travel Base64-wrapped inside a text command, and several methods chain
 * calls, such as a write followed by a read-back or a support check before the real command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Threading;
using System.Globalization;

using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Percent;
using Selbera.IO.USB;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.CPPI;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices.TCB_P;
using Selbera.Comm.Devices.TCB_P.Data;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 续航版二代的基类开发，支持以太网，支持WIFI，支持USB，支持CPPI扩展
    /// </summary>
    [Serializable]
    public class TCBBase_P : SCPI_ECHO_BaseDevice,
        IResettable, IVersionStringReadable,
        ISerialNumberModifiable, IDevTypeModifiable,
        IKeyboardLockable, ISystemDateTimeModifiable

    {
        /// <summary>
        /// 构造器，构造一个基于TCP/IP连接的实例
        /// </summary>
        /// <param name="ipAddress">TCP/IP 地址</param>
        /// <param name="port">TCP/IP 端口</param>
        /// <param name="isConnectionOriented">是否是Connection-Oriented，True代表Connection-Oriented</param>
        public TCBBase_P(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { ConstructDefaultInfo(); }
        /// <summary>
        /// 基于无连接的TCP/IP协议连接的仪器实例
        /// </summary>
        /// <param name="ipAddress">TCP/IP 地址</param>
        /// <param name="port">TCP/IP 端口</param>
        public TCBBase_P(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port) { ConstructDefaultInfo(); }
        /// <summary>
        /// 构造进行传统串口通信的实例
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public TCBBase_P(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { ConstructDefaultInfo(); }
        /// <summary>
        /// 构造进行传统串口通信的实例,并使用默认串口参数
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        public TCBBase_P(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        { ConstructDefaultInfo(); }

        /// <summary>
        /// 构造进行USB通信的实例
        /// </summary>
        public TCBBase_P(UInt16 vid, UInt16 pid, String location) : base(vid, pid, location) { ConstructDefaultInfo(); }
        /// <summary>
        /// 构造一个具有指定通讯参数和快捷通道的实例
        /// </summary>
        /// <param name="settings">通讯参数</param>
        public TCBBase_P(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }
        /// <summary>
        /// 构造一个自定义通道的实例
        /// </summary>
        /// <param name="commInstance">自定义通道对象</param>
        public TCBBase_P(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }

        /// <summary>
        /// Runs last in every constructor, after the base type has built CommInstance, so its
        /// values replace whatever the base set. The order matters: CmdPostfixs is assigned before
        /// Policy because the policy is built from that array, and the encoding is changed on the
        /// live settings before they are applied back.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // The same defaults the single-argument serial constructor passes: 9600 baud, 8 data
            // bits, two stop bits and no parity.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings
            ( //IPEndPoint, PID, VID, BaudRate, DataBits, StopBit, Parity, FlowControlType
                true, true, true, 9600, 8, StopBits.Two, Parity.None));
            // Name starts as a fixed label and SN as empty; GetName and GetSN later overwrite them
            // from device replies.
            Name = "TCB_P"; SN = String.Empty;
            Tag = new Object();
            // Every command and reply ends with a single newline. The same array is the last
            // argument of Policy, so changing the terminator means changing both.
            CmdPostfixs = new Char[] { '\n' };
            Policy = new iPolicy(2000, 100, 1, CmdPostfixs);
            // No automatic retries are configured here; methods that need repeated attempts, such
            // as the GPIO writers near the end, loop on their own.
            RetryCount = 0; RetryTimeSpan = 300;
            // 设置编码为UTF-8
            CommInstance.Settings.Encoding = Encoding.UTF8;
            // Hands the modified settings back through SetCommSettings so the UTF-8 change reaches
            // the comm instance instead of staying only on the settings object.
            CommInstance.SetCommSettings(CommInstance.Settings);
        }
        /// <summary>
        /// Static, so the USB identifiers are shared by every instance in the process; changing VID
        /// or PID affects every later GetAllOnlineUSBDevices call.
        /// </summary>
        private static int _vid = 11801;
        private static int _pid = 901;
        /// <summary>
        /// 设置获取TCB-P的VID
        /// </summary>
        public static int VID
        {
            // No range check: any int is stored and later passed unchanged to USBDevice.Find.
            set { _vid = value; }
            get { return _vid; }
        }
        /// <summary>
        /// 设置获取TCB-P的PID
        /// </summary>
        public static int PID
        {
            set { _pid = value; }
            get { return _pid; }
        }
        /// <summary>
        /// 获取当前所有在线的USB TCB-P设备对象
        /// </summary>
        /// <returns>返回USB TCB-P设备列表，每元素包括确定一个仪器的信息</returns>
        public static List<DeviceProperties> GetAllOnlineUSBDevices()
        {
            // Starts empty, so callers get an empty list rather than null when nothing is found;
            // the boolean that Find returns is discarded here and only the list filled through ref
            // is returned.
            List<DeviceProperties> onlineUSBDeviceList = new List<DeviceProperties>();
            USBDevice.Find(_vid, _pid, ref onlineUSBDeviceList);
            return onlineUSBDeviceList;
           
        }


        /// <summary>
        /// 清除当前设备的状态
        /// 调用当前设备的 *CLS 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse ClearRegister()
        {
            // *CLS is sent as a non-query, so no reply is parsed; the single iResult is wrapped so
            // callers get the same iResponse shape as every other method.
            List<iResult> resultList = new List<iResult>();
            iResult result = base.ExetuteNonQuery("*CLS");                                      // 执行 *CLS
            resultList.Add(result);
            return new iResponse(resultList);
        }

        /// <summary>
        /// 获取当前仪器的具体型号
        /// </summary>
        /// <returns>返回设备历史记录</returns>
        public iResponse<DeviceModel> GetDeviceModel()
        {
            // 通过查询 (*IDN? 不支持) iVersion 的前缀来判断具体型号
            List<iResult> resultList = new List<iResult>();                             // 定义执行历史记录
            // Model detection rides on the controller firmware version query. InnerGetiVersion
            // already rejects any version whose prefix lacks TCB, so a non-TCB device fails at
            // this step.
            iResponse<Data.Common.iVersion> resultSN = GetiVersion_Controller();        // 执行指令查询原型
            resultList.AddRange(resultSN.Content);                                      // 获取查询原型返回的执行历史记录
            if (resultSN.IsCorrect)
            {
                String iVersionPrefix = resultSN.Result.Prefix;
                if (iVersionPrefix.Contains(""))
                    // 固定范围判定 T255DC
                    return new iResponse<DeviceModel>(resultList, DeviceModel.UnKnown);
                else return new iResponse<DeviceModel>(resultList, iErrorCode.Fault3001);
            }
            else
            {
                // When the version query fails, its own error code and history are passed through
                // unchanged.
                return new iResponse<DeviceModel>(resultList, resultSN.ErrorCode);
            }
        }

        /// <summary>
        /// 硬件复位当前设备
        /// 注意：在此命令执行后，仪器内部程序即刻重新启动
        /// 调用当前设备的 *RST 指令。
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse Reset()
        {
            // *RST goes out as a non-query, so no reply is read; the returned history holds that
            // one result.
            List<iResult> resultList = new List<iResult>();
            iResult result = base.ExetuteNonQuery("*RST");           // 执行 *RST
            resultList.Add(result);
            return new iResponse(resultList);
        }

        /// <summary>
        /// 设置当前设备的开关机状态，目前似乎不支持通过命令按下仪器面板上的开关按键
        /// 调用当前设备的 到 指令
        /// </summary>
        /// <param name="switchState">开关机状态的枚举 OpenCloseState，待设定的状态</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetDeviceSwitchState(OpenCloseState switchState)
        {
            // Defaults to 0, so both Close and UnKnown send SYSTem:STATe 0; only Open sends
            // SYSTem:STATe 1.
            String level = "0";                                                 // 有效电位，默认为关
            if (switchState.Equals(OpenCloseState.Open)) level = "1";           // 如果switchState等于开，那么电位变成1
            String cmd = String.Format("SYSTem:STATe {0}", level);              // 拼接SCPI指令： 开关机指令
            return OnExecuteCheckError(cmd);                                    // 返回检查后的结果
        }

        /// <summary>
        /// 获取当前设备的开关机状态
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<OpenCloseState> GetDeviceSwitchState()
        {
            String cmd = String.Format("SYSTem:STATe?");            // 查询开关机状态的命令
            return OnExecute<OpenCloseState>(delegate(String[] returnValue, out OpenCloseState state)
            {
                state = OpenCloseState.UnKnown;
                // Only the exact replies 0 and 1 are accepted; any other text leaves the state
                // UnKnown and makes the delegate report failure.
                switch (returnValue[0])
                {
                    case "0":
                        state = OpenCloseState.Close;
                        return true;
                    case "1":
                        state = OpenCloseState.Open;
                        return true;
                    default:
                        return false;
                }
            }, cmd);
        }

        /// <summary>
        /// 获取是否支持某个具体的命令
        /// </summary>
        /// <param name="commandRegx">a Regex match pattern</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<Boolean> IsSupportedCommand(String commandRegx)
        {
            // The argument is placed verbatim after *HELP?, so the device receives the pattern
            // exactly as written, for example ^DISPlay:HOME$ from SetDeviceGoBackToMainForm.
            String cmd = String.Format("*HELP? {0}", commandRegx);
            return OnExecute<Boolean>(delegate(String[] returnValue, out Boolean result)
            {
                result = false;
                if (String.IsNullOrEmpty(returnValue[0])) return false;
                // Finds the count marker case-insensitively. TOTAL: is six characters long, so
                // index pos + 6 is the first character after the colon.
                int pos = returnValue[0].ToUpper().IndexOf("TOTAL:");
                if (pos < 0) return false;
                // Guards the read at pos + 6: the reply must be at least pos + 7 characters. For
                // TOTAL:3 found at position 0 the length is 7, so the check passes.
                if (returnValue[0].Length < pos + 7) return false;
                // Only a first character of 0 counts as unsupported, so TOTAL:12 and TOTAL:3 both
                // give true. The delegate returns this same flag as its success value.
                result = returnValue[0][pos + 6] != '0' ? true : false;
                return result;
            }, cmd);
        }


        /// <summary>
        /// 下发转发数据
        /// 调用当前设备的  转发数据 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<Boolean> SetForwardState(int Open)
        {
            // Unlike the text commands, the CRLF is appended by hand because the command is turned
            // into bytes and sent as a binary command.
            string cmd = String.Format("DIAGnostic:FORWardform {0}"+ "\r\n",Open);
            byte[] byteEMD = Encoding.UTF8.GetBytes(cmd);
            // Uses its own iPolicy, built without the terminator argument and with a larger first
            // value than the default 2000; the reply content is never parsed.
            iResult result = this.Execute(new iBinaryCommand(byteEMD), new iPolicy(5000, 50, 1));
            // The Boolean result simply mirrors whether the raw execution reported success.
            return new iResponse<Boolean>(new List<iResult> { result }, result.IsCorrect);

        }
       

        /// <summary>
        /// 下发转发数据
        /// 调用当前设备的  转发数据 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetForwardData(String value)
        {
         

            // value is sent as the entire command text. The delegate ignores the reply, always
            // succeeds and stores a fixed sent marker as its result.
            return OnExecute<String>(delegate(String[] returnValue, out String t)
            {
                t = "已发送";
                return true;
            }, value);
        }



        /// <summary>
        /// 获取控制仪状态数据，当前使用的温区温度
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Temperature> GetControllerDataStatus_CurrentTemperature()
        {
            // Every status getter sends this same query and keeps one comma-separated field, so
            // reading several values costs several round trips, and those values may come from
            // different samples.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Temperature>(delegate(String[] returnValue, out Temperature t)
            {
                t = new Temperature(0, TemperatureUnit.C);
                String[] values = returnValue[0].Split(',');
                // Replies with fewer than 20 fields are rejected. If field 0 does not parse, the
                // delegate still succeeds and the value stays at 0 °C.
                if (!(values.Length < 20))
                {
                    double v;
                    if (iAnalyzer.ICStringToDouble(values[0], out v))
                    {
                        t.Value = v;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }

        /// <summary>
        /// 获取控制仪状态数据，内部温区温度
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Temperature> GetControllerDataStatus_InsideTemperature()
        {
            // Same query as the current-temperature getter; this one keeps field 2, while field 0
            // is the current zone and field 1 the outside zone.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Temperature>(delegate(String[] returnValue, out Temperature t)
            {
                t = new Temperature(0, TemperatureUnit.C);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double v;
                    if (iAnalyzer.ICStringToDouble(values[2], out v))
                    {
                        t.Value = v;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }

        /// <summary>
        /// 获取控制仪状态数据，外部温区温度
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Temperature> GetControllerDataStatus_OutsideTemperature()
        {
            // Same query; keeps field 1, the same field GetControllerDataStatus_REF uses for its
            // Celsius value.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Temperature>(delegate(String[] returnValue, out Temperature t)
            {
                t = new Temperature(0, TemperatureUnit.C);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double v;
                    if (iAnalyzer.ICStringToDouble(values[1], out v))
                    {
                        t.Value = v;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }


        /// <summary>
        /// 获取控制仪状态数据，内部标准Pt100铂电阻值电压差变换后的值
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Voltage> GetControllerDataStatus_VoltageDifference()
        {
            // In this record, fields 5 and 6 are read as voltages and fields 3, 4, 7 and 8 as
            // resistances. This method takes field 5 and labels it mV without any scaling.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Voltage>(delegate(String[] returnValue, out Voltage v)
            {
                v = new Voltage(0, VoltageUnit.mV);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double d;
                    if (iAnalyzer.ICStringToDouble(values[5], out d))
                    {
                        v.Value = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }

        /// <summary>
        /// 获取控制仪状态数据，内部标准Pt100铂电阻值电压差变换后的值--未变换
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Voltage> GetControllerDataStatus_VoltageDifference_Original()
        {
            // Same query; field 6, the untransformed counterpart of field 5, also labelled mV.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Voltage>(delegate(String[] returnValue, out Voltage v)
            {
                v = new Voltage(0, VoltageUnit.mV);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double d;
                    if (iAnalyzer.ICStringToDouble(values[6], out d))
                    {
                        v.Value = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }


        /// <summary>
        /// 获取控制仪状态数据，内部标准Pt100铂电阻值RTD1的电阻值
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Resistance> GetControllerDataStatus_RTD1()
        {
            // Same query; field 3, labelled in ohms as received.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Resistance>(delegate(String[] returnValue, out Resistance v)
            {
                v = new Resistance(0, ResistanceUnit.Ohm);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double d;
                    if (iAnalyzer.ICStringToDouble(values[3], out d))
                    {
                        v.Value = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }


        /// <summary>
        /// 获取控制仪状态数据，内部标准Pt100铂电阻值RTD1的电阻值--未变换
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Resistance> GetControllerDataStatus_RTD1_Original()
        {
            // Same query; field 4, the untransformed counterpart of field 3.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Resistance>(delegate(String[] returnValue, out Resistance r)
            {
                r = new Resistance(0, ResistanceUnit.Ohm);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double d;
                    if (iAnalyzer.ICStringToDouble(values[4], out d))
                    {
                        r.Value = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }

        /// <summary>
        /// 获取控制仪状态数据，内部标准Pt100铂电阻值RTD2的电阻值
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Resistance> GetControllerDataStatus_RTD2()
        {
            // Same query; field 7, the same field GetControllerDataStatus_REF uses as its electric
            // signal.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Resistance>(delegate(String[] returnValue, out Resistance r)
            {
                r = new Resistance(0, ResistanceUnit.Ohm);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double d;
                    if (iAnalyzer.ICStringToDouble(values[7], out d))
                    {
                        r.Value = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }


        /// <summary>
        /// 获取控制仪状态数据，内部标准Pt100铂电阻值RTD2的电阻值--未变换
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Resistance> GetControllerDataStatus_RTD2_Original()
        {
            // Same query; field 8, the untransformed counterpart of field 7.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<Resistance>(delegate(String[] returnValue, out Resistance r)
            {
                r = new Resistance(0, ResistanceUnit.Ohm);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double d;
                    if (iAnalyzer.ICStringToDouble(values[8], out d))
                    {
                        r.Value = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }

        /// <summary>
        /// 获取控制仪状态数据，外部温区温度数据
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<ExternalRefSensorData> GetControllerDataStatus_REF()
        {
            // Combines two fields of one reply: field 1 as a Celsius temperature and field 7 as
            // ohms. Each is set only if it parses, yet the delegate still succeeds when either
            // fails.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<ExternalRefSensorData>(delegate(String[] returnValue, out ExternalRefSensorData result)
            {
                result = ExternalRefSensorData.Empty;
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    double d;
                    if (iAnalyzer.ICStringToDouble(values[1], out d))
                    {
                        result.Celsius = new Temperature(d, TemperatureUnit.C);
                    }
                    if (iAnalyzer.ICStringToDouble(values[7], out d))
                    {
                        result.ElectricSignal=new Resistance(d,ResistanceUnit.Ohm);
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }


        /// <summary>
        /// 获取转盘按键值 返回255代表无按键
        /// </summary>
        public iResponse<int> GetTurnButtonSwitchValue()
        {
            // Field 15 of the same status record holds the knob key value.
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<int>(delegate(String[] returnValue, out int result)
            {
                // 255 is the no-key default. int.TryParse sets d to 0 when it fails, but result is
                // only overwritten on success, so an unparsable field still yields 255.
                result = 255;
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    int d=255;
                    if (int.TryParse(values[15], out d))
                    {
                        result = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }


        /// <summary>
        /// 获取转盘按键值- 返回值大于0代表档位到了，0代表旋转过程中
        /// </summary>
        public iResponse<int> GetTurnButtonPositionValue()
        {
            String cmd = String.Format("MEASure:SCALar:TEMPerature?");
            return OnExecute<int>(delegate(String[] returnValue, out int result)
            {
                // Field 16; the fallback is 0, the value the summary gives for a knob still
                // turning, so a parse failure cannot be told apart from rotation.
                result = 0;
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 20))
                {
                    int d = 0;
                    if (int.TryParse(values[16], out d))
                    {
                        result = d;
                    }
                    return true;
                }
                else return false;
            }, cmd);
        }
        
   
        /// <summary>
        /// 获取控制仪状态数据，仪器主温度数据_CPPI方式
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Temperature> CPPI_GetInstrumentPVTemperature()
        {
            // The two leading arguments are passed as given and the payload is a single zero byte.
            // The PV and SV getters send exactly this request and differ only in the byte offset
            // they read from the reply.
            iCPPICommand p = new iCPPICommand(0x01, 0x01F7, new Byte[1]);

            AnalyseReturnValueHandler<Temperature> handler = delegate(String[] returnValue, out Temperature result)
            {
                result = new Temperature(0, TemperatureUnit.C);
                // The reply text is Base64; Convert.FromBase64String throws FormatException on
                // malformed text, and the delegate does not catch it.
                CDatagram cDatagram = new CDatagram(Convert.FromBase64String(returnValue[0]));
                // The block must hold at least 41 bytes. The 4-byte single at offset 30 covers
                // bytes 30 to 33, well inside that bound.
                if (!(cDatagram.Block.Length < 41))
                {
                    result.Value = DataConverter.ToSingle(cDatagram.Block, 30, false);
                    return true;
                }
                else return false;
            };

            // 返回给用户
            return this.ControlTransmissionInstruction<Temperature>(p, handler);
        }
        /// <summary>
        /// 获取控制仪状态数据，指令平台测温度数据_CPPI方式
        /// 从Manual拷贝而来，最后的解析结果返回信息未确定，默认当前使用的温区温度
        /// </summary>
        public iResponse<Temperature> CPPI_GetInstrumentSVTemperature()
        {
            iCPPICommand p = new iCPPICommand(0x01, 0x01F7, new Byte[1]);

            AnalyseReturnValueHandler<Temperature> handler = delegate(String[] returnValue, out Temperature result)
            {
                result = new Temperature(0, TemperatureUnit.C);
                CDatagram cDatagram = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (!(cDatagram.Block.Length < 41))
                {
                    // SV is the 4-byte single at offset 34, covering bytes 34 to 37; the same
                    // 41-byte minimum applies.
                    result.Value = DataConverter.ToSingle(cDatagram.Block, 34, false);
                    return true;
                }
                else return false;
            };

            // 返回给用户
            return this.ControlTransmissionInstruction<Temperature>(p, handler);
        }

        /// <summary>
        /// 获取外部参考铂电阻是否可用的状态，传感器接口状态：联机的情况下，是智能电极情况下，是否准备好
        /// </summary>
        public iResponse<ExternalSensorState> GetfExternalReferenceSensorAvailableState()
        {
            // 构造相应的SCPI指令"SENSor:REF:AVAilable?";
            String cmd = String.Format("SENSor:REF:AVAilable?");

            // 创建中间函数
            AnalyseReturnValueHandler<ExternalSensorState> handler = delegate(String[] returnValue, out ExternalSensorState state)
            {
                // Starts from a fresh object so every flag is false unless the reply sets it.
                state = new ExternalSensorState();                              // 包含三方面的信息

                // 试验文档公布的返回值1时正常
                String[] values = returnValue[0].Split(',');

                // Needs three fields. Each flag is true only for the exact text 1, so 1.0 or a
                // padded value reads as false.
                if (!(values.Length < 3))
                {
                    state.Online = values[0].Equals("1") ? true : false;    // 联机的状态或ID
                    state.IsSmart = values[1].Equals("1") ? true : false;   // 是否是智能传感器状态
                    state.Enable = values[2].Equals("1") ? true : false;    // 是否准备好
                    return true;
                }
                else return false;
            };

            // 返回调用当前方法的结果
            return this.OnExecute<ExternalSensorState>(handler, cmd);
        }

        /// <summary>
        /// 获取外部参考铂电阻传感器信息
        /// </summary>
        public iResponse<TemperatureSensorInfoData> GetExternalReferenceSensorInfo()
        {
            String cmd = String.Format("SENSor:REF:SENSorinfo?");
            AnalyseReturnValueHandler<TemperatureSensorInfoData> handler = delegate(String[] returnValue, out TemperatureSensorInfoData sensor)
            {
                sensor = new TemperatureSensorInfoData();
                String[] values = returnValue[0].Split(',');

                Unit tempUnit = TemperatureUnit.C;
                // A full record has seven fields: type name, ID, name, serial number, smart flag,
                // a Base64 blob and a CRC string.
                if (!(values.Length < 7))
                {
                    sensor.TypeName = values[0];
                    sensor.ID = values[1];
                    sensor.Name = values[2];
                    sensor.SerialNumber = values[3];
                    if (values[4] == "1") sensor.IsSmart = true; else sensor.IsSmart = false;

                    // Field 5 is decoded from Base64 and deserialized; invalid Base64 throws
                    // FormatException from inside the delegate.
                    byte[] bytes = Convert.FromBase64String(values[5]);
                    sensor.Base64Data = TemperatureSensorInfo.DeserializeTemperatureSensorInfo("TemperatureSensorInfo", bytes);

                    // The CRC text is stored as received; nothing here checks it against the blob.
                    sensor.CRC16 = values[6];

                    // The measuring range comes from the deserialized blob, including its own unit
                    // id passed to Unit.Parse, not from the codes handled by GetUnitByID.
                    sensor.MeasureRange = new TemperatureRange(sensor.Base64Data.TMin, sensor.Base64Data.TMax, Unit.Parse(sensor.Base64Data.TemperatureUnitId));
                    return true;
                }
                else
                {
                    // A single-field reply of NULL, in any letter case, means no sensor: the
                    // delegate succeeds with a null result, so callers must null-check Result even
                    // when the response is correct.
                    if (values.Length == 1)
                    {
                        if (values[0].ToUpper() == "NULL") {
                            sensor = null;
                            return true;
                        }
                    }
                    // Any other short reply fails.
                    return false;
                }
            };

            // 返回调用当前封装的方法
            return OnExecute<TemperatureSensorInfoData>(handler, cmd);
        }
        /// <summary>
        /// 配置智能铂电阻的属性信息，写入后读回校验
        /// </summary>
        public iResponse CPPI_SetSmartSensorInfo(SmartReferenceSensorInfo info)
        {
            // 依次联合依次附加命令
            List<byte> data = new List<byte>();
            //值
            byte[] addressBytes = DataConverter.GetBytes((ushort)info.Address, false);
            // Payload layout in order: the address as a 2-byte unsigned value, the version bytes,
            // 14 zero bytes of padding, then the raw datagram from info.
            data.AddRange(addressBytes);
            byte[] versionBytes = DataConverter.GetBytes(info.Version, false);
            data.AddRange(versionBytes);
            byte[] temp = new byte[14];
            data.AddRange(temp);
            data.AddRange(info.Datagram);
            // 联合命令
            iCPPICommand p = new iCPPICommand(0x01, 0x02C9, data.ToArray());
            // Written through the non-query path, so only the send itself is recorded; whether the
            // write took effect is judged by the read-back below.
            iResponse r = ControlTransmissionInstructionNonQuery(p);
            List<iResult> temp_result = new List<iResult>();
            temp_result.AddRange(r.Content);

            // Waits one second before reading the values back from the controller.
            Thread.Sleep(1000);
            // The read-back is a separate CPPI query; its history is not added to temp_result, and
            // its Result is compared directly.
            SmartReferenceSensorInfo readBack = CPPI_GetSmartSensorInfo().Result;
            // Equality is decided by SmartReferenceSensorInfo.Equals; a mismatch returns Fault5000
            // carrying only the write's history.
            if (!info.Equals(readBack))
            {
                iErrorCode errorCode = new iErrorCode("Fault5000");
                return new iResponse(temp_result, errorCode);
            }

            // 返回给用户
            return new iResponse(temp_result);
        }
        /// <summary>
        /// 查询智能温度计探头信息
        /// </summary>
        public iResponse<SmartReferenceSensorInfo> CPPI_GetSmartSensorInfo()
        {
            // 依次联合依次附加命令
            List<byte> data = new List<byte>();
            //值
            byte[] addressBytes = DataConverter.GetBytes(Convert.ToUInt16(0), false);
            // Requests from address 0 a length of 149, each encoded as a 2-byte unsigned value,
            // appended in that order.
            byte[] lengthBytes = DataConverter.GetBytes(Convert.ToUInt16(149), false);
            data.AddRange(addressBytes);
            data.AddRange(lengthBytes);
            // 联合命令
            iCPPICommand p = new iCPPICommand(0x01, 0x02CA, data.ToArray());
            // 创建用于解析返回值的处理句柄
            AnalyseReturnValueHandler<SmartReferenceSensorInfo> handler = delegate(String[] returnValue, out SmartReferenceSensorInfo info)
            {
                info = new SmartReferenceSensorInfo();
                // 解析 Base64  字符串
                CDatagram cDatagram = new CDatagram(Convert.FromBase64String(returnValue[0]));
                // Note always receives the whole block as dash-separated hex pairs, such as
                // 01-2A-FF, whatever the response code.
                info.Note = BitConverter.ToString(cDatagram.Block, 0);
                // Fields are parsed only when the response code equals CppiNAckNone.
                if (cDatagram.Response.Equals(CResponse.CppiNAckNone))
                {
                    // Fixed offsets: the type byte at 20, a 16-byte name at 21 to 36 and a 16-byte
                    // serial number at 37 to 52, each decoded as UTF-8 with CR, LF and NUL padding
                    // trimmed from both ends.
                    info.SensorType = cDatagram.Block[20];
                    info.Name = Encoding.UTF8.GetString(cDatagram.Block, 21, 16).Trim(new char[] { '\r', '\n', '\0' });
                    info.SN = Encoding.UTF8.GetString(cDatagram.Block, 37, 16).Trim(new char[] { '\r', '\n', '\0' });
                }
                else
                {
                    
                    // Any other response code is reported through Name, as a fixed message
                    // followed by the code's text.
                    info.Name = "指令有回复，但有错误"+cDatagram.Response.ToString();
                }
                
                // Always succeeds, so a device-side rejection still yields a correct response;
                // callers must inspect Name or Note to tell.
                return true;
            };

            // 返回给用户

            return this.ControlTransmissionInstruction<SmartReferenceSensorInfo>(p, handler);
        }


        /// <summary>
        /// 获取当前实时的过程测量值、控制参数是否达到等
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<TemperatureControllerProcessValue> GetCurrentControlData()
        {
            String cmd = String.Format("MEASure:SCALar:CONTrol?");
            return OnExecute<TemperatureControllerProcessValue>(delegate(String[] returnValue, out TemperatureControllerProcessValue pv)
            {
                // pv stays null and the call fails if the reply has fewer than seven fields.
                String[] values = returnValue[0].Split(','); pv = null;
                // Field order: unit code, measured temperature, control state, stir speed,
                // compressor flag, stable flag, arrived flag.
                if (!(values.Length < 7))
                {
                    Unit unit = TemperatureUnit.unknown;
                    pv = new TemperatureControllerProcessValue();
                    // If the unit code is not recognised, pv is returned with default members and
                    // the delegate still succeeds.
                    if (GetUnitByID(values[0], out unit))
                    {
                        double temp;
                        if (iAnalyzer.ICStringToDouble(values[1], out temp))
                        {
                            pv.MeasureTemperature = new Temperature(temp, unit);
                        }
                        ControllingTemperatureState state;
                        // Enum.TryParse accepts either a member name or a number, so a numeric
                        // state code parses too, even one with no named member.
                        if(Enum.TryParse(values[2],out state))
                        {
                            pv.ControlState = state;
                        }
                        int outInt;
                        if (int.TryParse(values[3], out outInt))
                        {
                            pv.StirSpeed = outInt;
                        }
                        // Each of the three flags is true only for the exact text 1.
                        pv.IsCompressor=values[4].Equals("1");
                        pv.IsStable = values[5].Equals("1");
                        pv.IsArrivedSetPoint = values[6].Equals("1");
                    }
                    return true;
                }
                return false;
            
            }, cmd);
        }


        /// <summary>
        /// 获取TCB控温过程状态
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<ControllingTemperatureState> GetControllingTemperatureStatus()
        {
            String cmd = String.Format("SOURce:TEMPerature:STATus?");
            
            // A policy with a larger first value than the default, reusing the default Policy's
            // terminators through Policy.Eof.
            var policy = new iPolicy(5000, 100, 1,Policy.Eof);
            return OnExecute<ControllingTemperatureState>(delegate(String[] returnValue, out ControllingTemperatureState result)
            {
              
                // The -1 placeholder only survives an empty reply; any non-empty reply goes
                // through Enum.TryParse, which writes default(ControllingTemperatureState) when it
                // fails.
                result = (ControllingTemperatureState)(- 1);
                if (returnValue[0].Length > 0)
                {
                    // A numeric reply such as 3 parses whether or not the enum defines that value.
                    if (Enum.TryParse<ControllingTemperatureState>(returnValue[0], out result))
                    {
                        return true;
                    }
                }
                return false;
            }, policy, cmd);
        }


        /// <summary>
        /// 设置测温模式
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetTemperatureMeasureMode()
        {
            
            // Takes no argument: the fixed MEASure suffix on the STATus node selects measuring
            // mode.
            String cmd = String.Format("SOURce:TEMPerature:STATus:MEASure");
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 设置目标控制温度
        /// 本命令会将控温状态切换至控温模式，可以使用指令SOURce:TEMPerature:STATus?读取TCB的状态
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetTargetTemperature(Temperature t)
        {
            // The value is formatted by DataConverter.DoubleToICString with 7 as its second
            // argument, then a comma and the unit code from GetUnitID, so a Celsius target ends in
            // ,1001.
            String cmd = String.Format("SOURce:TEMPerature:TARGet ") +
                DataConverter.DoubleToICString(t.Value, 7)
                + "," + GetUnitID(t.Unit);

            return OnExecuteCheckError(cmd);
        }

        public iResponse SetTargetTemperatureWithinLimit(Temperature t, Temperature slew)
        {
            // Sends three commands in one call, in this order: target, slew, then device unit.
            // Unlike the overload taking two Temperatures, the slew keeps its own unit code and is
            // not converted.
            String cmd = String.Format("SOURce:TEMPerature:TARGet ") +
                DataConverter.DoubleToICString(t.Value, 7)
                + "," + GetUnitID(t.Unit);

            // The slew uses 3 as the DoubleToICString argument, against 7 for the target.
            String v = String.Format("SOURce:TEMPerature:SLEW {0},{1}",
                DataConverter.DoubleToICString(slew.Value, 3),
                GetUnitID(slew.Unit));
            // Sets the device-wide temperature unit to the target's unit, and is sent last.
            String unit = String.Format("UNIT:TEMPerature {0}", GetUnitID(t.Unit));

            return OnExecuteCheckError(cmd, v, unit);
        }
        
        /// <summary>
        /// 设置目标控制温度与slew
        /// 本命令会将控温状态切换至控温模式，可以使用指令SOURce:TEMPerature:STATus?读取TCB的状态
        /// 调用当前设备的  到 指令
        /// 返回当前设备的执行历史
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetTargetTemperature(Temperature t, Temperature slew)
        {

            // Converts the slew into the target's unit so the single CONTrol command can carry one
            // unit code for both numbers.
            Temperature slewInSetTempUnit = slew.ToUnit(t.Unit);
            // Field order: target value, unit code, slew type as its integer value, and the slew
            // rounded to three decimals, so 0.12345 becomes 0.123.
            String cmd = String.Format("SOURce:TEMPerature:STATus:CONTrol {0},{1},{2},{3}",
                            DataConverter.DoubleToICString(t.Value, 7), GetUnitID(t.Unit),
                            (int)SlewrateValueType.Specify,
                            Math.Round(slewInSetTempUnit.Value, 3)
                            );

            // The unit command follows the control command in the same call.
            String unit = String.Format("UNIT:TEMPerature {0}", GetUnitID(t.Unit));
            return OnExecuteCheckError(cmd, unit);
        }
        /// <summary>
        /// 设置目标控制温度与slew- 使用百分比
        /// </summary>
        /// <param name="t"></param>
        /// <param name="slewPercent"></param>
        public iResponse SetTargetTemperature(Temperature t, double slewPercent)
        {
            // Same CONTrol layout but with the Percent slew type and the percentage rounded to two
            // decimals, so 12.3456 becomes 12.35.
            String cmd = String.Format("SOURce:TEMPerature:STATus:CONTrol {0},{1},{2},{3}",
                            DataConverter.DoubleToICString(t.Value, 7), GetUnitID(t.Unit),
                            (int)SlewrateValueType.Percent,
                            Math.Round(slewPercent, 2)
                            );

            String unit = String.Format("UNIT:TEMPerature {0}", GetUnitID(t.Unit));
            return OnExecuteCheckError(cmd, unit);
        }
        
        /// <summary>
        /// 获取当前设定的目标温度-带单位
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的设置目标温度</returns>
        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            // The reply must be value,unitcode; InnerGetTemperature rejects anything else.
            String cmd = "SOURce:TEMPerature:TARGet?";
            return InnerGetTemperature(cmd);
        }


        /// <summary>
        /// 获取仪器控温相关的设置 -- 
        /// </summary>
        public iResponse<ControllingTemperatureSettings> GetControllingTemperatureSettings()
        {
            String cmd = String.Format("SOURce:TEMPerature:OPTions?");
            return OnExecute<ControllingTemperatureSettings>(delegate(String[] returnValue, out ControllingTemperatureSettings options)
            {
                
                // options stays null and the call fails when the reply has fewer than ten fields.
                options = null;
                String[] values = returnValue[0].Split(',');
                // Field order: unit code, stability, stability duration, control deviation, slew
                // percent, slew value, limit flag, lower and upper set-point limits, control
                // method.
                if (!(values.Length<10))
                {
                    Unit unit = TemperatureUnit.unknown;
                    options = new ControllingTemperatureSettings();
                    // All temperatures in the record share the unit in field 0; if that code is
                    // not recognised the delegate fails, even though options has already been
                    // created.
                    if (GetUnitByID(values[0], out unit))
                    {
                        options.Unit = unit;
                        double t;
                        if (iAnalyzer.ICStringToDouble(values[1], out t))
                        {
                            options.Stability = new Temperature(t, unit);
                        }
                        int x;
                        if (int.TryParse(values[2], out x))
                        {
                            options.StabilityDurationTime = x;
                        }
                        double v;
                        if (iAnalyzer.ICStringToDouble(values[3], out v))
                        {
                            options.ControlDeviation = new Temperature(v, unit);
                        }
                        double t1;
                        if (iAnalyzer.ICStringToDouble(values[4], out t1))
                        {
                            options.PercentOfSlewrate = t1;
                        }
                        double t2;
                        if (iAnalyzer.ICStringToDouble(values[5], out t2))
                        {
                            options.Slewrate = new Temperature(t2, unit);
                        }
                        options.EnabledSetPointLimit = values[6].Equals("1");
                        double t3,t4;
                        // Both limits must parse before SetPointRange is assigned; otherwise it
                        // keeps its default.
                        if (iAnalyzer.ICStringToDouble(values[7], out t3)&&iAnalyzer.ICStringToDouble(values[8],out t4))
                        {
                            options.SetPointRange = new TemperatureRange(t3,t4,unit);
                        }
                        ControllingTemperatureMethod me;
                        if(Enum.TryParse<ControllingTemperatureMethod>(values[9],out me))
                        {
                            options.ControlMethod = me;
                        }
                        return true;
                    }
                }
                return false;
            }, cmd);
        }

        /// <summary>
        /// Writes the same ten-slot layout the getter reads, except slots 4 and 5: slot 4 carries
        /// the slew type code, and slot 5 carries the percentage or the slew value depending on
        /// that type. Stability, deviation and slew numbers are sent as stored, without conversion
        /// into settings.Unit. When the set-point limit is off, both limit slots are sent as 0 and
        /// SetPointRange is not read.
        /// </summary>
        public iResponse SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            // 1. 命令格式  
            String cmd = String.Format("SOURce:TEMPerature:OPTions {0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
                                GetUnitID(settings.Unit),
                                DataConverter.DoubleToICString(settings.Stability.Value,7),
                                settings.StabilityDurationTime,
                                DataConverter.DoubleToICString(settings.ControlDeviation.Value,7),
                                (int)settings.SlewrateType,
                                settings.SlewrateType == SlewrateValueType.Percent ? settings.PercentOfSlewrate : settings.Slewrate.Value,
                                settings.EnabledSetPointLimit? "1":"0",
                                settings.EnabledSetPointLimit
                                ? DataConverter.DoubleToICString(settings.SetPointRange.LowerValue,7) : "0",
                                settings.EnabledSetPointLimit
                                ? DataConverter.DoubleToICString(settings.SetPointRange.UpperValue,7) : "0",
                                (int)settings.ControlMethod
                                );
            
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 设置控制的稳定性
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <param name="t">稳定性温度带单位</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetStability(Temperature t)
        {
            // Sent in the same value,unitcode form as the target, with 7 as the DoubleToICString
            // argument.
            String cmd = String.Format("SOURce:TEMPerature:STABility ") +
                DataConverter.DoubleToICString(t.Value, 7)
                + "," + GetUnitID(t.Unit);

            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取控制的稳定性
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<Temperature> GetStability()
        {
            String cmd = "SOURce:TEMPerature:STABility?";
            return InnerGetTemperature(cmd);
        }

        /// <summary>
        /// 获取仪器控温过程中，最大的稳定度范围
        /// </summary>
        public iResponse<TemperatureRange> GetStabilityRange()
        {
            // The reply must be lower,upper,unitcode; InnerGetTemperatureRange handles it.
            String cmd = String.Format("SOURce:TEMPerature:STABility:LIMit?");
            return InnerGetTemperatureRange(cmd);
        }


        /// <summary>
        /// 获取温度稳定性的时间
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回一个时间</returns>
        public iResponse<double> GetStabilityTime()
        {
            // Returned as a plain double with no unit attached; InnerGetDouble fails only on an
            // empty reply.
            String cmd = String.Format("SOURce:TEMPerature:DWELlminutes?");
            return InnerGetDouble(cmd);
        }

        /// <summary>
        /// 设置温度稳定性的时间
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <param name="time">温度稳定性的时间</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetStabilityTime(double time)
        {
            // time is formatted by String.Format with no unit attached.
            String cmd = String.Format("SOURce:TEMPerature:DWELlminutes {0}", time);

            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 设置温度控制偏移
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <param name="t">温度控制偏移，带单位</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetControlDeviation(Temperature t)
        {
            // The deviation is sent in the same value,unitcode form as the target.
            String cmd = String.Format("SOURce:TEMPerature:TARTolerance ") +
                DataConverter.DoubleToICString(t.Value, 7)
                + "," + GetUnitID(t.Unit);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取温度控制偏移，带单位
        /// 调用当前设备的  到 指令
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<Temperature> GetControlDeviation()
        {
            String cmd = String.Format("SOURce:TEMPerature:TARTolerance?");
            return InnerGetTemperature(cmd);
        }

        /// <summary>
        /// 获取仪器控温过程中，最大温度控制偏移量范围
        /// </summary>
        public iResponse<TemperatureRange> GetControlDeviationRange()
        {
            String cmd = String.Format("SOURce:TEMPerature:TARTolerance:LIMit?");
            return InnerGetTemperatureRange(cmd);
        }

        /// <summary>
        /// 设置slew 绝对值
        /// </summary>
        public iResponse SetSlewrateValue(Temperature t)
        {
            // Uses 3 as the DoubleToICString argument, the same as the slew part of
            // SetTargetTemperatureWithinLimit.
            String cmd = String.Format("SOURce:TEMPerature:SLEW ") +
                DataConverter.DoubleToICString(t.Value, 3)
                + "," + GetUnitID(t.Unit);

            return OnExecuteCheckError(cmd);
        }
        
        /// <summary>
        /// 设置 slew- 使用百分比
        /// </summary>
        public iResponse SetSlewratePercent(double percent)
        {
            // The percentage is formatted with 2 as the DoubleToICString argument and carries no
            // unit code.
            String cmd = String.Format("SOURce:TEMPerature:PERSlew  ") + DataConverter.DoubleToICString(percent, 2);

            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 查询slew 绝对值
        /// </summary>
        public iResponse<Temperature> GetSlewrateValue()
        {
            String cmd=String.Format("SOURce:TEMPerature:SLEW?");
            return InnerGetTemperature(cmd);
        }

        
       /// <summary>
       /// 查询  slew- 使用百分比
       /// </summary>
        public iResponse<double> GetSlewratePercent()
        {
            String cmd = String.Format("SOURce:TEMPerature:PERSlew?");
            return InnerGetDouble(cmd);
        }

        /// <summary>
        /// 获取仪器控温过程中，slew绝对值的最大范围
        /// </summary>
        public iResponse<TemperatureRange> GetSlewrateValueRange()
        {
            String cmd = String.Format("SOURce:TEMPerature:SLEW:LIMit?");
            return InnerGetTemperatureRange(cmd);
        }
        /// <summary>
        /// 获取仪器控温过程中，slew百分比的最大范围
        /// </summary>
        public iResponse<double[]> GetSlewratePercentRange()
        {
            String cmd = String.Format("SOURce:TEMPerature:SLEW:PERLimit?");

            AnalyseReturnValueHandler<double[]> handler = delegate(String[] returnValue, out double[] result)
            {
                String[] values = returnValue[0].Split(',');
                result = new double[2];
                if (!(values.Length < 2))
                {
                    // Element 0 is the first field and element 1 the second; no unit is attached
                    // to either.
                    result[0] = Convert.ToDouble(values[0]);
                    result[1] = Convert.ToDouble(values[1]);
                    return true;
                }
                else return false;
            };

            return OnExecute<double[]>(handler,cmd);
        }

       /// <summary>
        /// 驱动温区可以设定的范围
       /// </summary>
        public iResponse<TemperatureRange> GetTemperatureCSetRange()
        {
            String cmd = String.Format("SOURce:TEMPerature:SETPoints:LIMit?");

            // The same lower,upper,unitcode layout InnerGetTemperatureRange handles, written
            // inline here.
            AnalyseReturnValueHandler<TemperatureRange>
                handler = delegate(String[] returnValue, out TemperatureRange range)
                {
                    String[] values = returnValue[0].Split(',');
                    if (!(values.Length < 3))
                    {
                        Unit u=TemperatureUnit.unknown;
                        if (GetUnitByID(values[2], out u))
                        {
                            double d, x;
                            if (iAnalyzer.ICStringToDouble(values[0], out d) && iAnalyzer.ICStringToDouble(values[1], out x))
                            {
                                range = new TemperatureRange(d, x, u);
                                return true;
                            }
                        }
                    }
                    // Reached on any failed check; range is reset to its default before failing.
                    range = default(TemperatureRange);
                    return false;
                };
            return OnExecute<TemperatureRange>(handler ,cmd);
        }


        /// <summary>
        /// 获取驱动温区额定控温范围
        /// </summary>
        public iResponse<TemperatureRange> GetRatedControlRange()
        {
            String cmd = String.Format("SOURce:TEMPerature:CLIMit?");
            return InnerGetTemperatureRange(cmd);
        }


        /// <summary>
        /// 查询设定目标温度在超出最大控温范围时，是否仍可以设定目标温度与目标温度应该可以设定的范围
        /// </summary>
        /// <param name="range">设置的范围</param>
        /// <returns>是否启用超限判别</returns>
        public iResponse<Boolean> GetSetTemperatureRange(out TemperatureRange range)
        {
            String cmd = String.Format("SOURce:TEMPerature:SLIMit?");
            range = TemperatureRange.Empty;
            // Uses the raw-string OnExecute so the method can return the flag as Result and the
            // range through the out parameter.
            iResponse<String> r = base.OnExecute(cmd);
            // On query failure the history and error code are passed through and range stays
            // Empty.
            if (!r.IsCorrect) return new iResponse<Boolean>(r.Content, r.ErrorCode);
            String[] values = r.Result.Split(',');
            // Needs four fields, otherwise Fault2003.
            if (values.Length < 4)
                return new iResponse<Boolean>(r.Content, iErrorCode.Fault2003);
            
            var response = new iResponse<Boolean>(r.Content, true, iErrorCode.Empty, true);
            // A reply such as 1,-40,150,1001 gives Result true, and the copy below hands -40, 150
            // and 1001 to the range parse.
            response.Result = values[0].Equals("1");
            String[] temp=new String[3];
            // Copies fields 1 to 3 into temp so they can be read as lower, upper and unit code.
            Array.Copy(values, 1, temp, 0, 3);
            Unit unit = TemperatureUnit.unknown;
            // If the unit code or either number fails to parse, range stays Empty but the response
            // is still correct.
            if (GetUnitByID(temp[2],out unit))
            {
                double result, x;
                if (iAnalyzer.ICStringToDouble(temp[0], out result) && iAnalyzer.ICStringToDouble(temp[1], out x))
                {
                    range = new TemperatureRange(result, x, unit);
                    
                }
            }
            return response;
        }
        /// <summary>
        /// 设置设定目标温度在超出最大控温范围时，是否仍可以设定目标温度与目标温度应该可以设定的范围
        /// </summary>
        /// <param name="IsEnable"></param>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        public iResponse SetSetTemperatureRange(Boolean IsEnable, double lower, double upper)
        {
            // Only the flag and the two numbers are sent; no unit code travels with the limits.
            String cmd = String.Format("SOURce:TEMPerature:SLIMit {0},{1},{2}", IsEnable ? "1" : "0", lower, upper);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询温度运行配置状态
        /// </summary>
        public iResponse<ControllingTemperatureMethod> GetTemperatureRuningConfig()
        {
            String cmd = String.Format("SOURce:TEMPerature:CONFig?");
            return OnExecute<ControllingTemperatureMethod>(delegate(
                String[] returnValue, out ControllingTemperatureMethod config)
            {
                // This default survives only a null or empty reply: once Enum.TryParse runs, it
                // writes default(ControllingTemperatureMethod) when it fails.
                config=ControllingTemperatureMethod.DualBlockAdaptive;
                if (returnValue!=null&&returnValue[0].Length > 0)
                {
                    if (!string.IsNullOrEmpty(returnValue[0]) && Enum.TryParse<ControllingTemperatureMethod>(returnValue[0], out config))
                    {
                        return true;
                    }
                }
                return false;
            }, cmd);
        }

        /// <summary>
        /// 设置温度运行配置状态
        /// </summary>
        /// <param name="config"></param>
        public iResponse SetTemperatureRuningConfig(ControllingTemperatureMethod config)
        {
            // The enum goes out as its integer value, while the getter accepts either a name or a
            // number.
            String cmd = String.Format("SOURce:TEMPerature:CONFig {0}", (int)config);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 温区参数查询
        /// </summary>
        public iResponse<double[]> GetTemperatureAC()
        {
            String cmd = String.Format("SOURce:TEMPerature:ACParams?");

            AnalyseReturnValueHandler<double[]> handler = delegate(String[] returnValue, out double[] result)
            {
                String[] values = returnValue[0].Split(',');
                result = new double[2];
                if (!(values.Length < 2))
                {
                    result[0] = Convert.ToDouble(values[0]);
                    result[1] = Convert.ToDouble(values[1]);
                    return true;
                }
                else return false;
            };

            return OnExecute<double[]>(handler, cmd);
        }

        /// <summary>
        /// 温区参数设定
        /// </summary>
        /// <param name="v"></param>
        /// <param name="hz"></param>
        public iResponse SetTemperatureAC(double v,double hz)
        {
            // Both numbers are formatted by String.Format.
            String cmd = String.Format("SOURce:TEMPerature:ACParams {0},{1}", v,hz);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取电学标定数据
        /// </summary>
        /// <param name="type">区分制造商和客户</param>
        /// <param name="passWord">密码</param>
        /// <returns>返回电学标定的数据</returns>
        public iResponse<ManufacturerElectricityCalibrationData> GetElectricalCalibrationData(TypeOfUse type, String passWord, TestProjectCode itemID)
        {
            // type is formatted by String.Format, so the enum member's name is sent; itemID goes
            // as its integer value.
            String cmd = String.Format("CALibration:ELECtricity:DATA? {0},{1},{2}", type, passWord, Convert.ToInt32(itemID));
            return OnExecute<ManufacturerElectricityCalibrationData>(delegate(String[] returnValue, out ManufacturerElectricityCalibrationData result)
            {
                result = new ManufacturerElectricityCalibrationData();

                String[] values = returnValue[0].Split(',');

                if (values.Length > 0)
                {
                    Boolean succeeded = true;
                    int temp;

                    // Field 0 is the unit as an integer handed to Unit.Parse, and field 1 the
                    // number of calibration points N.
                    if (int.TryParse(values[0], out temp))
                    {
                        result.NowProjectUnit = Unit.Parse(temp);
                    }
                    else
                    {
                        succeeded = false;
                    }


                    if (int.TryParse(values[1], out temp))
                    {
                        result.CalibrationCount = temp;
                    }
                    else
                    {
                        succeeded = false;
                    }


                    int i;
                    double doubleTemp;
                    List<StandardCalibration> Items = new List<StandardCalibration>();
                    // Points sit in fields 2 to N+1 and their values in fields N+2 to 2N+1. With N
                    // = 2 the reply holds unit, 2, p1, p2, v1, v2, then year, month and day: nine
                    // fields, with v1 at index 4.
                    for (i = 2; i < result.CalibrationCount + 2; i++)
                    {
                        StandardCalibration standardCalibration = new StandardCalibration();
                        if (iAnalyzer.ICStringToDouble(values[i], out doubleTemp))
                        {
                            standardCalibration.point = doubleTemp;
                        }
                        else
                        {
                            succeeded = false;
                        }

                        // i + CalibrationCount jumps from a point to its matching value.
                        if (iAnalyzer.ICStringToDouble(values[i + result.CalibrationCount], out doubleTemp))
                        {
                            standardCalibration.value = doubleTemp;
                        }
                        else
                        {
                            succeeded = false;
                        }
                        Items.Add(standardCalibration);
                    }

                    result.StandardCalibrations = Items;




                    // The date is read from the last three fields whatever N is; i is reused to
                    // hold the year.
                    if (!int.TryParse(values[values.Length - 3], out i))
                        succeeded = false;

                    if (!int.TryParse(values[values.Length - 2], out temp))
                        succeeded = false;

                    int day;
                    if (!int.TryParse(values[values.Length - 1], out day))
                        succeeded = false;

                    // The DateTime is built before succeeded is checked, so the last three fields
                    // must form a valid date or the constructor throws.
                    result.Date = new DateTime(i, temp, day);

                    // Any field that failed to parse makes the whole call fail, though result has
                    // already been filled.
                    if (succeeded)
                    {
                        return true;
                    }

                }

                return false;
            }, cmd);
        }


        /// <summary>
        /// 设置电学标定数据
        /// </summary>
        /// <param name="type">区分制造商和客户</param>
        /// <param name="passWord">密码</param>
        /// <returns>返回电学标定的数据</returns>
        public iResponse SetElectricalCalibrationData(TypeOfUse type, String passWord, ManufacturerElectricityCalibrationData data)
        {

            // Joins all points with commas; the trailing comma is removed below.
            StringBuilder stringBuilder1 = new StringBuilder();
            foreach (var item in data.StandardCalibrations)
            {
                stringBuilder1.Append(item.point.ToString() + ",");
            }
            // Drops the last comma. With an empty StandardCalibrations list the builder is empty
            // and Remove throws, so at least one item is required.
            stringBuilder1.Remove(stringBuilder1.Length - 1, 1);

            StringBuilder stringBuilder2 = new StringBuilder();
            foreach (var item in data.StandardCalibrations)
            {
                stringBuilder2.Append(item.value.ToString() + ",");
            }
            stringBuilder2.Remove(stringBuilder2.Length - 1, 1);


            // Layout: user type name, password, project id, unit value, count, the quoted point
            // list, the quoted value list, then year, month and day. CalibrationCount is sent as
            // stored, not taken from the list length.
            String cmd = String.Format("CALibration:ElECtricity:DATA {0},{1},{2},{3},{4},\"{5}\",\"{6}\"," +
                "{7},{8},{9}",
          type == TypeOfUse.Manufactor ? "Manufactor" : "User",
          passWord, Convert.ToInt32(data.ProjectID), data.NowProjectUnit.Value,
          data.CalibrationCount, stringBuilder1, stringBuilder2, data.Date.Year,
          data.Date.Month, data.Date.Day);

            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 清除电学标定数据
        /// </summary>
        /// <param name="type">标定数据的项目</param>
        /// <returns>返回设备的执行结果</returns>
        public iResponse ClearElectricalCalibrationData(TestProjectCode type)
        {
            // The project code goes as its integer value.
            String cmd = String.Format("CALibration:ELECtricity:PRESet {0}", (int)type);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取设备Id
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse<String> GetDeviceID()
        {
            String cmd = String.Format("SYSTem:DEViceID?");
            return InnerGetString(cmd);
        }
        /// <summary>
        /// 设置设备Id
        /// </summary>
        /// <returns>设备的执行结果</returns>
        public iResponse SetDeviceID(String SN)
        {
            // SN is appended with no quoting.
            String cmd = String.Format("SYSTem:DEViceID ") + SN;
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取版本
        /// </summary>
        /// <returns>返回Dsp、Arm软件的组合版本</returns>
        public iResponse<String> GetVersion()
        {
            // Returns the combined version text unparsed; IsExist checks this text for TCB.
            String cmd = String.Format("DIAGnostic:VERSion?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 查询控制器主程序版本 2015 - 03 -03
        /// </summary>
        /// <returns>返回控制器主程序版本</returns>
        public iResponse<Data.Common.iVersion> GetiVersion_Controller()
        {
            // Parsed into an iVersion; the call fails unless the prefix contains TCB.
            String cmd = String.Format("SYSTem:VERSion? \"CONTroller:FIRMware\"");
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 查询控制器主程序版本 使用原始字符串信息
        /// </summary>
        /// <returns>返回控制器主程序版本</returns>
        public iResponse<String> GetVersion_Controller()
        {
            // Same query as GetiVersion_Controller, returned as raw text and without the TCB
            // check.
            String cmd = String.Format("SYSTem:VERSion? \"CONTroller:FIRMware\"");
            return InnerGetString(cmd);
        }


        /// <summary>
        /// 查询控制器硬件版本 
        /// </summary>
        /// <returns>返回控制器硬件版本</returns>
        public iResponse<Data.Common.iVersion> GetHardiVersion_Controller()
        {
            String cmd = String.Format("SYSTem:VERSion? \"CONTroller:HARDware\"");
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 查询控制器硬件版本  使用原始字符串信息
        /// </summary>
        /// <returns>返回控制器硬件版本</returns>
        public iResponse<String> GetHardVersion_Controller()
        {
            String cmd = String.Format("SYSTem:VERSion? \"CONTroller:HARDware\"");
            return InnerGetString(cmd);
        }


        /// <summary>
        /// 查询应用名字和版本 2015 - 03 -03
        /// </summary>
        /// <returns>返回应用版本</returns>
        public iResponse<Data.Common.iVersion> GetiVersion_Application()
        {
            String cmd = String.Format("SYSTem:VERSion? \"APPLication\"");
            return InnerGetiVersion(cmd);
        }


        /// <summary>
        /// 查询并删除下一个错误
        /// </summary>
        /// <returns>返回执行结果</returns>
        public iResponse QueryAndDelNextError()
        {
            List<iResult> list = new List<iResult>();
            // The query goes out through the non-query path, so the error text is not returned in
            // the response; only the send is recorded.
            iResult result = base.ExetuteNonQuery("SYSTem:ERRor:NEXT?");        // 执行 SYSTem:ERRor:NEXT?
            list.Add(result);
            return new iResponse(list);
        }
        #region 系统时间模块
        /// <summary>
        /// 获取设备系统的日期
        /// </summary>
        public iResponse<DateTime> GetSystemDate()
        {
            String cmd = String.Format("SYSTem:DATE?");
            return OnExecute<DateTime>(delegate(String[] returnValue, out DateTime result)
            {
                // The device separates date parts with commas; turning them into slashes lets
                // DateTime.TryParse read them under the current culture, so Y,M,D becomes Y/M/D.
                String str = returnValue[0].Replace(",", "/");
                // TryParse also writes DateTime.MinValue itself when parsing fails.
                result = DateTime.MinValue;
                if (DateTime.TryParse(str, out result))
                    return true;
                else return false;
            }, cmd);
        }

        /// <summary>
        /// 设置系统设备的日期
        /// </summary>
        public iResponse SetSystemDate(DateTime dateTime)
        {
            // Parts are sent without zero padding, so single-digit months and days go as one
            // digit.
            String setDate = dateTime.Year.ToString() + "," + dateTime.Month.ToString() + "," + dateTime.Day.ToString();
            String cmd = String.Format("SYSTem:DATE ") + setDate;
            return OnExecuteCheckError(cmd);
        }


       /// <summary>
       /// 获取设备系统的时间
       /// </summary>
        public iResponse<DateTime> GetSystemTime()
        {
            String cmd = String.Format("SYSTem:TIME?");
            return OnExecute<DateTime>(delegate(String[] returnValue, out DateTime result)
            {
                // Commas become colons; a time-only string parsed by DateTime.TryParse gets
                // today's date attached.
                String str = returnValue[0].Replace(",", ":");
                result = DateTime.MinValue;
                if (DateTime.TryParse(str, out result))
                    return true;
                else
                    return false;
            }, cmd);
        }

        /// <summary>
        /// 设置系统设备的时间
        /// </summary>
        public iResponse SetSystemTime(DateTime dateTime)
        {
            // Hour, minute and second are sent without padding, comma-separated.
            String setTime = dateTime.Hour.ToString() + "," + dateTime.Minute.ToString() + "," + dateTime.Second.ToString();
            String cmd = String.Format("SYSTem:TIME ") + setTime;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置设备系统的出厂时间
        /// </summary>
        public iResponse SetManufactureDate(DateTime dateTime)
        {
            // Uses the custom host field MfrDate with dash-separated parts, unlike the comma form
            // of SYSTem:DATE.
            String setManufactureDate = dateTime.Year.ToString() + "-" + dateTime.Month.ToString() + "-" + dateTime.Day.ToString();
            String cmd = String.Format("DIAGnostic:HOST ") + "MfrDate," + setManufactureDate;
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取设备系统的出厂时间
        /// </summary>
        public iResponse<DateTime> GetManufactureDate()
        {
            String cmd = String.Format("DIAGnostic:HOST? ") + "MfrDate";
            return OnExecute<DateTime>(delegate(String[] returnValue, out DateTime result)
            {
                // This MaxValue never survives: TryParse overwrites it in every case, with
                // MinValue when parsing fails.
                result = DateTime.MaxValue;
                if (DateTime.TryParse(returnValue[0], out result))
                    return true;
                else return false;
            }, cmd);
        }

       /// <summary>
       /// 获取系统的日期与时间
       /// </summary>
        public iResponse<DateTime> GetSystemDateTime()
        {
            String cmdDate = String.Format("SYSTem:DATE?");
            String cmdTime = String.Format("SYSTem:TIME?");
            // Both queries run in one OnExecute call; the delegate reads the date reply from
            // returnValue[0] and the time reply from returnValue[1], in the order the commands are
            // listed.
            return OnExecute<DateTime>(delegate(String[] resTurnvalue, out DateTime result)
            {
                // Joins them as the date with slashes, a space, then the time with colons.
                String str = resTurnvalue[0].Replace(",", "/") + " " + resTurnvalue[1].Replace(",", ":");
                result = DateTime.MinValue;
                if (DateTime.TryParse(str, out result))
                    return true;
                else
                    return false;
            }, 2, cmdDate, cmdTime);
        }


        /// <summary>
        /// 设置系统的日期与时间
        /// </summary>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            // The whole DateTime goes in quotes through DateTime.ToString(), so the text follows
            // the current culture's default format.
            String cmd = String.Format("SYSTem:RTC \"")+dateTime.ToString()+"\"";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 检查TCB温箱实时时间-是否误差时间20s内
        /// </summary>
        public Boolean RTCCheck(DateTime time)
        {
            // The set's own result is not checked; the read-back decides.
            SetSystemDateTime(time);
            iResponse<DateTime> res = GetSystemDateTime();
            // Passes only when the device time differs from the local DateTime.Now by more than 0
            // and less than 20 seconds: 5 s gives true, 25 s gives false, and an exact match also
            // gives false.
            if (Math.Abs((res.Result - System.DateTime.Now).TotalSeconds) <
                        TimeSpan.FromSeconds(20).TotalSeconds &&
                        Math.Abs((res.Result - System.DateTime.Now).TotalSeconds) >
                        TimeSpan.FromSeconds(0).TotalSeconds)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion 

        #region 按钮及声音控制相关  

        /// <summary>
        /// 设置TCB控制面板上按钮大版的开关转态
        /// </summary>
        /// <param name="state">参数状态</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iResponse res;

            String openclose = String.Empty;
            // For Open, IsKeyboardLocked succeeds when the keyboard already reads Open, so nothing
            // is sent and that query's response is returned as is.
            if (state.Equals(OpenCloseState.Open))
            {
                res = IsKeyboardLocked();

                if (res.IsCorrect) return res;

                openclose = "1";
                resultList.AddRange(res.Content);
            }
            else if (state.Equals(OpenCloseState.Close))
            {
                // For Close the check is mirrored with IsKeyboardUnlocked, which succeeds when the
                // keyboard already reads Close.
                res = IsKeyboardUnlocked();

                if (res.IsCorrect) return res;

                openclose = "0";
                resultList.AddRange(res.Content);
            }
            else
            {
                // UnKnown is rejected with Fault4000 before anything is sent.
                return new iResponse(resultList, iErrorCode.Fault4000);
            }


            // Open sends KLOCk 1 and Close sends KLOCk 0. The returned response holds only this
            // command's history; resultList is not merged in.
            String cmd = String.Format("SYSTem:KLOCk ")+openclose;
            return  OnExecuteCheckError(cmd);
        }

        public  iResponse LockKeyboard()
        {
            // Locking maps to the Close state, which sends KLOCk 0.
            return SetKeyboardState(OpenCloseState.Close);

        }

        public  iResponse UnlockKeyboard()
        {
            // Unlocking maps to the Open state, which sends KLOCk 1.
            return SetKeyboardState(OpenCloseState.Open);
        }

        /// <summary>
        /// 获取TCB控制面板上按钮大版的开关转态 -  返回结果只有开和锁定
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<OpenCloseState> GetKeyboardState()
        {
            String cmd = String.Format("SYSTem:KLOCk?");
            iResponse<OpenCloseState> result = InnerGetOpenCloseState(cmd);
            if (result.Result == OpenCloseState.Open)
                result.Result = OpenCloseState.Open;
            else if (result.Result == OpenCloseState.Close) result.Result = OpenCloseState.Close;
            return result;
        }


        public iResponse IsKeyboardLocked()
        {
            iResponse<OpenCloseState> r = GetKeyboardState();
            if (r.IsCorrect)
            {
                // Success means the keyboard reads Open; a readable Close gives Fault3003, and a
                // failed query keeps its own error code.
                if (r.Result == OpenCloseState.Open) return new iResponse(r.Content);
                else return new iResponse(r.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(r.Content, r.ErrorCode);
            }
        }

        public iResponse IsKeyboardUnlocked()
        {
            iResponse<OpenCloseState> r = GetKeyboardState();
            if (r.IsCorrect)
            {
                // Mirror of IsKeyboardLocked: success means the keyboard reads Close.
                if (r.Result == OpenCloseState.Close) return new iResponse(r.Content);
                else return new iResponse(r.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(r.Content, r.ErrorCode);
            }
        }

        /// <summary>
        /// 获取音量
        /// </summary>
        public iResponse<int> GetVolume()
        {
            String cmd = String.Format("SYSTem:VOLume?");
            // Read through InnerGetInt32, which uses its own policy and throws on non-numeric
            // text.
            return InnerGetInt32(cmd);
        }
        /// <summary>
        /// 设置音量
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetVolume(int vol)
        {
            String cmd = String.Format("SYSTem:VOLume {0}", vol);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 设置TCB提示音的开关状态
        /// </summary>
        /// <param name="switchState">开关状态</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetPrompt(OpenCloseState switchState)
        {
            String openclose = "0";

            // Only Open sends 1; Close and UnKnown both send 0. SetKeyTone and SetWifiState follow
            // the same rule.
            if (switchState.Equals(OpenCloseState.Open)) openclose = "1";
            String cmd = String.Format("SYSTem:BEEPer:ALARm {0}", openclose);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置TCB按键音的开关状态
        /// </summary>
        /// <param name="switchState">开关状态</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetKeyTone(OpenCloseState switchState)
        {
            String openclose = "0";

            if (switchState.Equals(OpenCloseState.Open)) openclose = "1";
            String cmd = String.Format("SYSTem:BEEPer:TOUCh {0}", openclose);
            return OnExecuteCheckError(cmd);
        }


        #endregion

        #region Wifi信息

        /// <summary>
        /// 设置TCB wifi的开关状态
        /// </summary>
        /// <param name="switchState">开关状态</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetWifiState(OpenCloseState switchState)
        {
            String openclose = "0";

            if (switchState.Equals(OpenCloseState.Open)) openclose = "1";
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:STATe {0}", openclose);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取当前wifi开关状态
        /// </summary>
        public iResponse<OpenCloseState> GetWifiState()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:STATe?");
            return InnerGetOpenCloseState(cmd);
        }

        /// <summary>
        /// 设置TCB连接wifi后 静态IPAddress
        /// </summary>
        /// <param name="IPaddress">设置IP的地址</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetWifiIPAddress(String IPaddress)
        {
            // The address text is sent as given, unquoted and unchecked; the mask and gateway
            // setters below do the same.
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:ADDRess {0}", IPaddress);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询TCB连接wifi后 获取IPAddress
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<String> GetWifiIPAddress()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:ADDRess?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置TCB连接wifi后 静态Mask
        /// </summary>
        /// <param name="IPaddress">设置wifi的mask</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetWifiMask(String IPaddress)
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:MASK {0}", IPaddress);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询TCB连接wifi后 获取mask
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<String> GetWifiMask()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:MASK?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置TCB连接wifi后 静态Gateway
        /// </summary>
        /// <param name="IPaddress">设置wifi的Gateway</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse SetWifiGateway(String IPaddress)
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:GATeway {0}", IPaddress);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        ///  查询TCB连接wifi后 获取Gateway
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<String> GetWifiGateway()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:GATeway?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置 TCB dhcp
        /// </summary>
        /// <param name="switchState">开关状态</param>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<String> SetWifiDhcp(OpenCloseState switchState)
        {
            String openclose = "0";

            if (switchState.Equals(OpenCloseState.Open)) openclose = "1";
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe {0}", openclose);
            // Sent through InnerGetString, so the response carries the device's reply text rather
            // than a parsed state.
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 查询TCB dhcp
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<OpenCloseState> GetWifiDhcp()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe?");
            return InnerGetOpenCloseState(cmd);
        }

        /// <summary>
        /// 查询TCB wifi如果开机界面的SSid
        /// </summary>
        /// <returns>返回ssid</returns>
        public iResponse<OpenCloseState> GetWifiSSID()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:SSID?");
            return InnerGetOpenCloseState(cmd);
        }

        /// <summary>
        /// 设置TCB wifi如果连接的SSid
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse ConnectWifiToHotspot(String ssid, String encryptionMode, String password)
        {
            // ssid and password are wrapped in double quotes; encryptionMode is sent bare between
            // them.
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:CONNect \"{0}\",{1},\"{2}\"", ssid, encryptionMode, password);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询TCB wifi如果连接的SSid
        /// </summary>
        public iResponse<String> GetConnectWifiState()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:CONNect?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 断开TCB 与wifi，IP及SSID不改变
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse DisconnectWifiConnection()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:DISConnect");
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询TCB 当前连接热点信号强度 - 数值越大信号越好范围-30--90
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<int> GetWifiDBM()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:DBM?");
            AnalyseReturnValueHandler<int> handler = delegate(String[] returnValue, out int result)
            {
                // Succeeds only for a reply that int.TryParse accepts as a whole integer.
                if (int.TryParse(returnValue[0], out result))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return OnExecute<int>(handler, cmd);
        }
        #endregion



        #region 以太网信息

        /// <summary>
        /// 查询以太网的DHCP状态
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<OpenCloseState> GetDHCPState()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:DHCP?");
            return InnerGetOpenCloseState(cmd);
        }
        
        public iResponse SetDHCPState(OpenCloseState switchState)
        {
            // Only Open sends 1; every other state sends 0.
            String openclose = "0";   // 默认是关
            if(switchState.Equals(OpenCloseState.Open))
            openclose="1";
            
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:DHCP {0}", openclose);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取以太网IP，
        /// </summary>
        /// <returns>返回当前设备的执行历史</returns>
        public iResponse<String> GetEthemetIPAddress()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess?");
            return InnerGetString(cmd);
        }

        public iResponse SetStaticEthemetIPAddress(String ipaddress)
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess {0}", ipaddress);
            return OnExecuteCheckError(cmd);
        }



        /// <summary>
        /// 获取以太网掩码
        /// </summary>
        public iResponse<String> GetEthemetMASK()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:MASK?");
            return InnerGetString(cmd);
        }

        public iResponse SetStaticEthemetMASK(String mask)
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:MASK {0}", mask);
            return OnExecuteCheckError(cmd);
        }




        /// <summary>
        /// 查询以太网 Gateway
        /// </summary>
        public iResponse<String> GetEthemetGateway()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:GATeway?");
            return InnerGetString(cmd);
        }

        public iResponse<String> SetStaticEthemetGateway(String gateway)
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:GATeway {0}", gateway);
            // Sent through InnerGetString, so the reply text is returned.
            return InnerGetString(cmd);
        }


        #endregion
        #region 蓝牙信息

        /// <summary>
        /// 查询TCB 当前蓝牙是否打开
        /// </summary>
        public iResponse<OpenCloseState> GetBluetoothState()
        {
            String cmd = String.Format("SYSTem:COMMunicate:BLUEtooth:STATe?");
            AnalyseReturnValueHandler<OpenCloseState> handler = delegate(String[] returnValue, out OpenCloseState result)
            {
                int temp;
                // Any integer other than 1, such as 2, counts as Close; non-numeric text gives
                // UnKnown and fails.
                if (int.TryParse(returnValue[0], out temp))
                {
                    if (temp == 1)
                    {
                        result = OpenCloseState.Open;
                    }
                    else
                    {
                        result = OpenCloseState.Close;
                    }
                    return true;
                }
                else
                {
                    result = OpenCloseState.UnKnown;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(handler, cmd);
        }


        /// <summary>
        /// 设置当前蓝牙是否打开
        /// </summary>
        public iResponse SetBluetoothState(OpenCloseState state)
        {
            String cmd;
            // Open sends 1 and every other state sends 0.
            if (state == OpenCloseState.Open)
                cmd = String.Format("SYSTem:COMMunicate:BLUEtooth:STATe {0}", 1);
            else
                cmd = String.Format("SYSTem:COMMunicate:BLUEtooth:STATe {0}", 0);

            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 查询TCB 当前蓝牙名称
        /// </summary>
        public iResponse<String> GetBluetoothName()
        {
            String cmd = String.Format("SYSTem:COMMunicate:BLUEtooth:NAMe?");

            return InnerGetString(cmd);
        }


        /// <summary>
        /// 设置当前蓝牙名称
        /// </summary>
        public iResponse SetBluetoothName(String name)
        {

            // The name is sent unquoted.
            String cmd = String.Format("SYSTem:COMMunicate:BLUEtooth:NAMe {0}", name);

            return OnExecuteCheckError(cmd);
        }

        #endregion

        #region 注册表相关API
       /// <summary>
       /// 初始化注册表 
       /// </summary>
        public iResponse InitiateRegistry()
        {
            String cmd=String.Format("SYSTem:REGistry:INITiate");
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="keyName">KEY</param>
        /// <param name="keyValue">值</param>
        /// <param name="type">类型:2-Word 3-Chars 4-Bytes 9-Divided Chars</param>
        public iResponse SetKeyValuesRegistry(String path,String keyName,String keyValue,String type)
        {
            // Path, key and value are each quoted; type goes bare. The first quote follows DATA
            // with no space.
            String cmd = String.Format("SYSTem:REGistry:DATA\"{0}\",\"{1}\",\"{2}\",{3}",
                            path,keyName,keyValue,type);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="keyName">Key</param>
        public iResponse<String> GetKeyValuesRegistry(String path, String keyName)
        {
            // The reply text is returned as is.
            String cmd = String.Format("SYSTem:REGistry:DATA? \"{0}\",\"{1}\"",
                            path, keyName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 删注册表中的Key
        /// </summary>
        public iResponse DelKeyValuesRegistry(String path, String keyName)
        {
            String cmd = String.Format("SYSTem:REGistry:DELete\"{0}\",\"{1}\"",
                            path, keyName);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 保存一个已经存放到入注册表的Key
        /// </summary>
        public iResponse<String> SaveRegistry(String keyName)
        {
            // Returns the raw reply text.
            String cmd = String.Format("SYSTem:REGistry:SAVE {0}",
                            keyName);
            return InnerGetString(cmd);
        }
        #endregion
        
        
       

        /// <summary>
        /// 设置温区区域温控温度小数点后面的位数
        /// </summary>
        public iResponse SetCurrentTemperatureDisplayDecimals(int decimals)
        {
            String cmd = String.Format("SOURce:TEMPerature:Resolution {0}",
                            decimals);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取温区区域温控温度小数点后面的位数
        /// </summary>
        public iResponse<int> GetCurrentTemperatureDisplayDecimals()
        {
            String cmd = String.Format("SOURce:TEMPerature:Resolution?");
            
            AnalyseReturnValueHandler<int> handler = delegate
                (String[] returnValue, out int decimals)
            {
                // The default of 2 lasts only for a null or empty reply; int.TryParse writes 0
                // when it fails, so an unreadable non-empty reply yields 0 and a failed call.
                decimals = 2;
                if (returnValue != null && returnValue[0].Length > 0)
                {
                    Boolean isCorrect = int.TryParse(returnValue[0], out decimals);
                    return isCorrect;
                }
                else return false;
            };
            return OnExecute(handler, cmd);
        }


        /// <summary>
        /// 设置主界面温度控制控温的小数点，对比校验
        /// </summary>
        public iResponse SetInnerTemperatureDisplayDecimals(int decimals)
        {
            String cmd = String.Format("DISPlay:DECimals:CONTrol {0}",
                            decimals);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取主界面温度控制控温的小数点
        /// </summary>
        public iResponse<Int32> GetInnerTemperatureDisplayDecimals()
        {
            String cmd = String.Format("DISPlay:DECimals:CONTrol?");

            AnalyseReturnValueHandler<Int32> handler = delegate
                (String[] returnValue, out int decimals)
                {
                    // Same rule as the other decimal getters: 2 survives only a null or empty
                    // reply.
                    decimals = 2;
                    if (returnValue != null && returnValue[0].Length > 0)
                    {
                        Boolean isCorrect = int.TryParse(returnValue[0], out decimals);
                        return isCorrect;
                    }
                    else return false;
                };
            return OnExecute(handler, cmd);
        }



        /// <summary>
        /// 设置主界面外部参考温度的小数点
        /// </summary>
        public iResponse SetExternalTemperatureDisplayDecimals(int decimals)
        {
            String cmd = String.Format("DISPlay:DECimals:REF {0}",
                            decimals);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取主界面外部参考温度的小数点
        /// </summary>
        public iResponse<int> GetExternalTemperatureDisplayDecimals()
        {
            String cmd = String.Format("DISPlay:DECimals:REF?");

            AnalyseReturnValueHandler<int> handler = delegate
                (String[] returnValue, out int decimals)
                {
                    // Same parsing as GetInnerTemperatureDisplayDecimals.
                    decimals = 2;
                    if (returnValue != null && returnValue[0].Length > 0)
                    {
                        Boolean isCorrect = int.TryParse(returnValue[0], out decimals);
                        return isCorrect;
                    }
                    else return false;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 启动制定程序
        /// </summary>
        public iResponse RunProgram(String progname, String parameters)
        {
            // Program name and parameter text are each quoted.
            String cmd = String.Format("PROGram:RUN \"{0}\",\"{1}\"",
                            progname,parameters);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 或通顾可变字符传参数， 没有意义--和PROGram:EXIT 命令效果相同
        /// </summary>
        public iResponse StopProgram(params String[] progname)
        {
            String cmd;
            // Only the first name is used; extra arguments are ignored, and calling with none
            // sends a bare PROGram:EXIT.
            if (progname.Length != 0)
                cmd = String.Format("PROGram:EXIT \"{0}\"",
                                    progname[0]);
            else
                cmd = String.Format("PROGram:EXIT");

            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 检查进程的状态
        /// </summary>
        public iResponse<String> CheckProgramState(params String[] progname)
        {
            String cmd = String.Empty;
            // Same first-name-only rule as StopProgram.
            if (progname.Length > 0)
                cmd = String.Format("PROGram:STATe? \"{0}\"",
                                progname[0]);
            else cmd = "PROGram:STATe?";
            return InnerGetString(cmd);
        }

        #region Log Operation


        /// <summary>
        /// 获取当前温度模块中所有的Log文件的信息
        /// </summary>
        public iResponse<String[]> GetAllLog()
        {
            String cmd = String.Format("TRACe:CATalog?");
            AnalyseReturnValueHandler<String[]> handler = delegate(String[] returnValue, out String[] result)
            {
                // An empty reply fails with a null result; otherwise the text is split on commas
                // with empty entries kept.
                if (returnValue[0] != String.Empty)
                {
                    result = returnValue[0].Split(',');
                    return true;
                }
                else
                {
                    result = null;
                    return false;
                }
            };
            return OnExecute<String[]>(handler, cmd);
        }

        /// <summary>
        /// 获取指定LOG数据
        /// </summary>
        public iResponse<String> GetLogData(Int32 number)
        {
            // The number goes straight after TRACe, so 3 sends TRACe3:DATA?.
            String cmd = String.Format("TRACe{0}:DATA?",
                            number);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 开始保存LOG
        /// </summary>
        public iResponse StartLogging()
        {
            String cmd = String.Format("TRACe:STARt");
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 停止保存LOG
        /// </summary>
        public iResponse StopLogging()
        {
            String cmd = String.Format("TRACe:STOP");
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取LOG记录状态
        /// </summary>
        public iResponse<String> GetLogState()
        {
            String cmd = String.Format("TRACe:STATe?");
            return InnerGetString(cmd);
        }

        #endregion


        /// <summary>
        /// 设置当前温度的单位，整个设备只有一个单位
        /// </summary>
        public iResponse SetTemperatureUnit(Unit unit)
        {
            String cmd = String.Format("UNIT:TEMPerature {0}",
                            GetUnitID(unit));
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取当前温度的单位，整个设备只有一个单位
        /// </summary>
        public iResponse<Unit> GetTemperatureUnit()
        {
            String cmd = String.Format("UNIT:TEMPerature?");
            AnalyseReturnValueHandler<Unit> handler = delegate(String[] returnValue, out Unit unit)
            {
                unit=TemperatureUnit.unknown;
                String[] values = returnValue[0].Split(',');
                // The unit code is taken from field 1, so the reply needs at least two fields;
                // field 0 is not read.
                if (!(values.Length < 2))
                {
                    if (GetUnitByID(values[1], out unit))
                    {
                        return true;
                    }
                }
                return false;
                
            };
            return OnExecute<Unit>(handler, cmd);
        }

        #region 自启动程序相关屏保、寻找硬盘等

        /// <summary>
        /// 返回当前Mian的状态是否是仪器主界面
        /// </summary>
        public iResponse<Boolean> GetDeviceIsShowMainForm()
        {
            List<iResult> list = new List<iResult>();

            // An anchored pattern, so only the exact query form counts as supported.
            String cmd = @"^DISPlay:HOME\?$";
            // Support is checked first: a failed check returns its error, and an unsupported
            // command gives Fault6000 without sending DISPlay:HOME?.
            iResponse<Boolean> r = IsSupportedCommand(cmd);
            list.AddRange(r.Content);
            if (!r.IsCorrect)
            {
                return new iResponse<Boolean>(list, r.ErrorCode);
            }
            else if (r.Result != true)
            {
                return new iResponse<Boolean>(list, iErrorCode.Fault6000);
            }

            cmd = String.Format("DISPlay:HOME?");
            iResponse<Boolean> result = OnExecute<Boolean>(delegate(String[] returnValue, out Boolean result1)
            {
                // Only 0 and 1 are accepted; for any other reply the assignment sets false and its
                // value is returned, so the delegate fails.
                if (returnValue[0].Equals("0"))
                {
                    result1 = false;
                    return true;
                }
                else if (returnValue[0].Equals("1"))
                {
                    result1 = true;
                    return true;
                }
                else return result1 = false;
            }, cmd);

            // The history of both the support check and the real query is returned together.
            list.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                return new iResponse<Boolean>(list, result.ErrorCode);
            }

            return new iResponse<Boolean>(list, result.Result);
        }

        /// <summary>
        /// 强制返回仪器的主界面
        /// </summary>
        public iResponse SetDeviceGoBackToMainForm()
        {
            List<iResult> list = new List<iResult>();      // 定义指令数据

            // Same support-check guard as GetDeviceIsShowMainForm, using the pattern for the
            // non-query form.
            String cmdS = @"^DISPlay:HOME$";
            iResponse<Boolean> r = IsSupportedCommand(cmdS);
            list.AddRange(r.Content);
            if (!r.IsCorrect)
            {
                return new iResponse(list, r.ErrorCode);
            }
            else if (r.Result != true)
            {
                return new iResponse(list, iErrorCode.Fault6000);
            }

            String cmd = String.Format("DISPlay:HOME");             // 执行： DISPlay:HOME

            // Sent with its own policy rather than the default one.
            iResponse result = OnExecuteCheckError(new iPolicy(5000, 100, 1), cmd);
            list.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                return new iResponse(list, result.ErrorCode);
            }
            return new iResponse(list);
        }


        /// <summary>
        /// 查询屏保程序是否在执行
        /// </summary>
        public iResponse<Boolean> GetDeviceIsRunScreenSaver()
        {
            List<iResult> list = new List<iResult>();      // 定义指令数据

            String cmd = String.Format("PROGram:STATe? \"\\FlashDisk\\TCB\\ScreenSaver.exe\"");
            iResponse<Boolean> result = OnExecute<Boolean>(delegate(String[] returnValue, out Boolean result1)
            {
                // Compared in upper case, so Exited and RUNNING are both accepted; any other reply
                // fails.
                if (returnValue[0].ToUpper().Equals("EXITED"))
                {
                    result1 = false;
                    return true;
                }
                else if (returnValue[0].ToUpper().Equals("RUNNING"))
                {
                    result1 = true;
                    return true;
                }
                else return result1 = false;
            }, cmd);

            list.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                return new iResponse<Boolean>(list, result.ErrorCode);
            }
            return new iResponse<Boolean>(list, result.Result);
        }

        /// <summary>
        /// 启动屏保程序
        /// </summary>
        public iResponse StartScreenSaver()
        {
            List<iResult> list = new List<iResult>();      // 定义指令数据 

            // Uses the same program path as GetDeviceIsRunScreenSaver and StopScreenSaver.
            String cmd = String.Format("PROGram:RUN \"\\FlashDisk\\TCB\\ScreenSaver.exe\"");
            iResponse result = OnExecuteCheckError(new iPolicy(5000, 100, 1), cmd);
            list.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                return new iResponse(list, result.ErrorCode);
            }
            return new iResponse(list);
        }

        /// <summary>
        /// 结束屏保程序
        /// </summary>
        public iResponse StopScreenSaver()
        {
            List<iResult> list = new List<iResult>();      // 定义指令数据

            String cmd = String.Format("PROGram:EXIT \"\\FlashDisk\\TCB\\ScreenSaver.exe\"");
            iResponse result = OnExecuteCheckError(new iPolicy(5000, 100, 1), cmd);
            list.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                return new iResponse(list, result.ErrorCode);
            }
            return new iResponse(list);
        }



        /// <summary>
        /// 寻找
        /// </summary>
        public iResponse<Int32[]> MemorySize()
        {
            String cmd = String.Format("MMEMory:FREE:ALL?");
            AnalyseReturnValueHandler<Int32[]> handler = delegate(String[] returnValue, out Int32[] result)
            {
                String[] values = returnValue[0].Split(',');
                result = new int[2];
                // Needs two integer fields; Convert.ToInt32 throws FormatException on non-numeric
                // text and OverflowException on values beyond the Int32 range.
                if (!(values.Length < 2))
                {
                    result[0] = Convert.ToInt32(values[0]);
                    result[1] = Convert.ToInt32(values[1]);
                    return true;
                }
                else return false;
            };

            return OnExecute<Int32[]>(handler, cmd);
        }


        /// <summary>
        /// 寻找
        /// </summary>
        public iResponse<int[]> DiskSize(String diskName)
        {
            // diskName is sent unquoted, and the reply is read as two integers like MemorySize.
            String cmd = String.Format("MMEMory:DISK:FREE? {0}",diskName);

            AnalyseReturnValueHandler<Int32[]> handler = delegate(String[] returnValue, out int[] result)
            {
                String[] values = returnValue[0].Split(',');
                result = new int[2];
                if (!(values.Length < 2))
                {
                    result[0] = Convert.ToInt32(values[0]);
                    result[1] = Convert.ToInt32(values[1]);
                    return true;
                }
                else return false;
            };

            return OnExecute<Int32[]>(handler, cmd);
        }

        /// <summary>
        /// 寻找
        /// </summary>
        public iResponse<int[]> MemoryCatalog(String directotyName)
        {
            // The directory name is quoted; the reply is read as two integers like the free-space
            // queries.
            String cmd = String.Format("MMEMory:CATalog? \"{0}\"",directotyName);

            AnalyseReturnValueHandler<Int32[]> handler = delegate(String[] returnValue, out int[] result)
            {
                String[] values = returnValue[0].Split(',');
                result = new int[2];
                if (!(values.Length < 2))
                {
                    result[0] = Convert.ToInt32(values[0]);
                    result[1] = Convert.ToInt32(values[1]);
                    return true;
                }
                else return false;
            };

            return OnExecute<Int32[]>(handler, cmd);
        }

        /// <summary>
        /// 寻找
        /// </summary>
        public iResponse<Boolean> QueryfileExists(String filename)
        {
            String cmd = String.Format("MMEMory:EXISt:FILE? \"{0}\"",filename);

            AnalyseReturnValueHandler<Boolean> handler = delegate(String[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    // Convert.ToBoolean accepts only True or False in any letter case; a reply
                    // such as 1 throws FormatException.
                    result = Convert.ToBoolean(returnValue[0]);
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };

            return OnExecute<Boolean>(handler, cmd);
        }

        /// <summary>
        /// 寻找
        /// </summary>
        public iResponse<Boolean> QueryDirectoryExists(String directoryName)
        {
            String cmd = String.Format("MMEMory:EXISt:DIREctory? \"{0}\"",directoryName);

            AnalyseReturnValueHandler<Boolean> handler = delegate(String[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    result = Convert.ToBoolean(returnValue[0]);
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };

            return OnExecute<Boolean>(handler, cmd);
        }

        /// <summary>
        /// 写入数据到指定文件
        /// </summary>
        /// <param name="filename">文件</param>
        /// <param name="data">写入的数据</param>
        /// <param name="seat">Seat 0--从开头写入 1--从末尾写入  2--截断file到0长度就写入</param>
        public iResponse<String> WriteDataToFile(String filename, String data, String seat)
        {
            // filename is quoted while data and seat go bare, so a comma inside data becomes an
            // extra field.
            String cmd = String.Format("MMEMory:DATA \"{0}\",{1},{2}", filename, data, seat);
            return InnerGetString(cmd);
        }
        
       /// <summary>
        /// 读取指定的文件
       /// </summary>
        public iResponse<String> GetFileData(String fileName)
        {
            String cmd = String.Format("MMEMory:DATA? \"{0}\"",fileName);

            return InnerGetString(cmd);
        }

        /// <summary>
        /// 读取指定的文件ZIP包，并解压到指定的目录，用于app.pkg的解压
        /// </summary>
        /// <param name="filename">zip包文件名</param>
        /// <param name="path">解压路径名</param>
        /// <param name="password">解压密码</param>
        /// <param name="filesize">文件大小(M)</param>
        public iResponse UnzipfileSpecifiedDirectory(String filename,String path,String password,int filesize)
        {
            String cmd = String.Format("MMEMory:UNPAck \"{0}\",\"{1}\",\"{2}\"",
                           filename,path,password);
            // The first iPolicy argument scales with size at 15000 per unit of filesize: 10 gives
            // 150000 and 0 gives 0. The int product wraps to a negative value once filesize
            // exceeds 143165.
            int timeOut = filesize * 15 * 1000;  //根据文件大小设置解压时间，10M文件，使用150秒
            return OnExecuteCheckError(new iPolicy(timeOut, 200, 3), cmd);
        }
        /// <summary>
        /// 删除指定的文件
        /// </summary>
        /// <param name="fileName">文件</param>
        public iResponse<String> Delfile(String fileName)
        {
            String cmd = String.Format("MMEMory:DELete \"{0}\"",fileName);

            return InnerGetString(cmd);
        }


        /// <summary>
        /// 写文件指定标记的数据
        /// </summary>
        public iResponse WriteDataInConfiguration(String fileName, String data)
        {
            String cmd = String.Format("MMEMory:VALue {0},{1}",fileName,data);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 读取文件中指定的标记
        /// </summary>
        public iResponse<String> GetDataInConfiguration(String fileName,String key)
        {
            String cmd = String.Format("MMEMory:VALue?  \"{0}\",\"{1}\"",fileName,key);
            return InnerGetString(cmd);
        }


        /// <summary>
        /// 写数据
        /// </summary>
        public iResponse WriteFile(String fileName,String data, String crc)
        {
            String cmd = String.Format("MMEMory:FILE {0},{1},{2}",fileName,data,crc);
            return OnExecuteCheckError(cmd);
        }

       /// <summary>
       /// 计算文件校验和
       /// </summary>
        public iResponse CalculationFileCheckCode(String fileName, String checkOut)
        {
            String cmd = String.Format("MMEMory:CHECk? {0},{1}", fileName,checkOut);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取仪器的序列号
        /// </summary>
        public iResponse<String> GetSerialNumber()
        {
            String cmd = String.Format("DIAGnostic:IDN?");
            AnalyseReturnValueHandler<String> handler = delegate(String[] returnValue, out String result)
            {
                // Takes field 0 only, removes every single quote and trims surrounding spaces.
                String[] values = returnValue[0].Split(',');
                result = String.Empty;
                if (!(values.Length < 1))
                {
                    result = values[0].Replace("'","").Trim();
                    return true;
                }
                else return false;
            };

            return OnExecute<String>(handler, cmd);
        }
        #endregion


        #region 实验设备产品状态配置



        /// <summary>
        /// 配置仪器的序列号
        /// </summary>
        public iResponse SetSerialNumber(String SN)
        {
            String cmd = String.Format("DIAGnostic:IDN ") + SN;
            return OnExecuteCheckError(cmd);
        }
        
        /// <summary>
        /// 查询仪器的型号
        /// </summary>
        public iResponse<String> GetDevType()
        {
            String cmd = String.Format("DIAGnostic:MODel?");
            return InnerGetString(cmd);
        }
        
        /// <summary>
        /// 设置仪器的型号
        /// </summary>
        public iResponse SetDevType(String devType)
        {
            String cmd = String.Format("DIAGnostic:MODel ") + devType;
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 查询控制器信息
        /// </summary>
        public iResponse<String> GetHostTagValues()
        {
            String cmd = String.Format("DIAGnostic:TAG?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 配置控制器信息
        /// </summary>
        public iResponse SetHostTagValues(String tag)
        {
            String cmd = String.Format("DIAGnostic:TAG {0}",tag);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 查询设备名称
        /// </summary>
        public iResponse<String> GetHostName()
        {
            String cmd = String.Format("DIAGnostic:NAME?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 配置检测设备的名称
        /// </summary>
        public iResponse<String> SetHostName(String name)
        {
            String cmd = String.Format("DIAGnostic:NAME {0}",name);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 查询控制器的GUID标识
        /// </summary>
        public iResponse<String> GetHostGuid()
        {
            String cmd = String.Format("DIAGnostic:GUID?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置控制器的GUID标识
        /// </summary>
        public iResponse SetHostGuid(System.Guid guid)
        {
            String cmd = String.Format("DIAGnostic:GUID {0}",guid.ToString());
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询用户自定义主机字段
        /// </summary>
        public iResponse<String> GetHostCustomField(String keyName)
        {
            String cmd = String.Format("DIAGnostic:HOST? {0}",keyName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置用户自定义主机字段
        /// </summary>
        public iResponse SetHostCustomField(String keyName, String value)
        {
            String cmd = String.Format("DIAGnostic:HOST {0},{1}",keyName,value);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置设备温度范围
        /// </summary>
        public iResponse SetTemperatureRange(TemperatureRange range)
        {
            // Both limits use DoubleToICString with its default digits, followed by the range's
            // unit code.
            String cmd = String.Format("DIAGnostic:RANGe {0},{1},{2}",
                DataConverter.DoubleToICString(range.Lower.Value),
                DataConverter.DoubleToICString(range.Upper.Value),
                            GetUnitID(range.Unit));
            var r=OnExecuteCheckError(cmd);
            // A failed write returns immediately, without a read-back.
            if (r.IsCorrect==false) { return r; }
            // Reads the range back; the == operator on TemperatureRange decides whether it matches
            // what was written.
            var r1 = GetTemperatureRange();
            if (r1 != null && r1.Result == range) { return r; }
            // A mismatch returns Fault3002 carrying the read-back's history, not the write's.
            return new iResponse(r1.Content, false, iErrorCode.Fault3002);
        }

        /// <summary>
        /// 获取仪器修改过的TCB设定温度范围
        /// </summary>
        public iResponse<TemperatureRange> GetTemperatureRange()
        {
            String cmd = String.Format("DIAGnostic:RANGe?");
            AnalyseReturnValueHandler<TemperatureRange> handler = delegate(String[] returnValue, out TemperatureRange Result)
            {
                Result = default(TemperatureRange);
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 3))
                {
                    Boolean succeeded = true;
                    int unit;
                    double doubleRes, doubleCom, doubleTemp;
                    // Both limits start as NaN so that a skipped field stays NaN.
                    Result.UpperValue = doubleTemp = double.NaN;
                    doubleCom = doubleTemp;
                    Result.LowerValue = doubleTemp = double.NaN;
                    doubleRes = doubleTemp;
                    // A field that is exactly one space is skipped instead of parsed: a reply
                    // starting with a single space, then 100, then a unit number, gives lower NaN
                    // and upper 100 and still succeeds.
                    if (values[0] != " ")
                    {
                        if (iAnalyzer.ICStringToDouble(values[0], out doubleRes))
                        {
                            Result.LowerValue = doubleRes;
                        }
                        else
                        {
                            succeeded = false;
                        }
                    }

                    if (values[1] != " ")
                    {
                        if (iAnalyzer.ICStringToDouble(values[1], out doubleCom))
                        {
                            Result.UpperValue = doubleCom;
                        }
                        else
                        {
                            succeeded = false;
                        }
                    }

                    // The unit field is an integer handed to Unit.Parse, not to GetUnitByID.
                    if (int.TryParse(values[2], out unit))
                    {
                        Result.Unit = Unit.Parse(unit);
                    }
                    else
                    {
                        succeeded = false;
                    }

                    if (succeeded)
                    {
                        return true;
                    }

                }
                return false;
            };
            return OnExecute<TemperatureRange>(handler, cmd);
        }

        /// <summary>
        /// 查询文件配置 读
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        public iResponse<String> GetConfigurationFile(String fileName, String section, String key)
        {
            // File name, section and key are sent unquoted and comma-separated.
            String cmd = String.Format("DIAGnostic:PROFile? {0},{1},{2}", fileName, section, key);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 查询文件配置 写
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public iResponse SetConfigurationFile(String fileName, String section, String key, String value)
        {
            String cmd = String.Format("DIAGnostic:PROFile {0},{1},{2},{3}", fileName, section, key, value);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取当前设备中的整机硬件版本
        /// </summary>
        public iResponse<iVersion> GetHostSoftwareVersionNumberAll()
        {
            String cmd = String.Format("DIAGnostic:VERSion? ALL");
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取当前设备中的文件的版本
        /// </summary>
        public iResponse<iVersion> GetHostSoftwareVersionNumberByName(String fileName)
        {
            String cmd = String.Format("DIAGnostic:VERSion? {0}", fileName);
            return InnerGetiVersion(cmd);
        }


        /// <summary>
        /// 获取当前设备MCU版本号
        /// </summary>
        public iResponse<iVersion> GetHostSoftwareVersionNumber()
        {
            String cmd = String.Format("DIAGnostic:VERSion?");
            return InnerGetiVersion(cmd);
        }

        /// <summary> 
        /// 获取功能特性的状态
        /// </summary>
        public iResponse<System.Collections.Generic.List<Boolean>> GetFunctionState(FunctionType funtype)
        {
            // The feature type is sent as its integer value.
            String cmd = "DIAGnostic:FEATures:ENABle? " + ((int)funtype).ToString();
            AnalyseReturnValueHandler<System.Collections.Generic.List<Boolean>> handler = delegate(String[] returnValue, out List<Boolean> result)
            {
                String features = returnValue[0];
                if (features.Length > 0)
                {
                    result = new System.Collections.Generic.List<bool>();
                    // Empty entries are dropped before mapping, so 1,0,,1 gives true, false, true.
                    String[] featureArray = features.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String feature in featureArray)
                    {
                        if (feature.Equals("1")) result.Add(true);
                        else result.Add(false);
                    }
                    return true;
                }
                else
                {
                    result = null;
                    return false;
                }
            };
            return OnExecute<List<bool>>(handler, cmd);
        }

        /// <summary>
        /// 设置功能特性的开关状态
        /// </summary>
        public iResponse SetFunctionState(FunctionType funtype, Boolean isOpen)
        {
            String open = isOpen ? "1" : "0";
            String cmd = String.Format("DIAGnostic:FEATures:ENABle {0},{1}", (int)funtype, open);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 升级
        /// </summary>
        public iResponse SoftwareUpgrade(String fileName)
        {
            List<iResult> list = new List<iResult>();

            String cmd = String.Format("DIAGnostic:SYSTem:UPDAte \"{0}\"", fileName);  
            // Sent as a non-query, so no reply is read; the returned history holds only this send.
            iResult result=base.ExetuteNonQuery(cmd);   // 2015-03-09执行该指令会出现过晚返回 
            list.Add(result);
            return new iResponse(list);
        }

        /// <summary>
        /// 查询该设备的虚拟产品ID
        /// </summary>
        public iResponse<String> GetEquipmentVPID()
        {
            String cmd = String.Format("DIAGnostic:SYSTem:VPID?");
            return InnerGetString(cmd);
        }


        /// <summary>
        /// 写入我们生成的虚拟VPID
        /// </summary>
        public iResponse SetEquipmentVPID(String label)
        {
            String cmd = String.Format("DIAGnostic:SYSTem:VPID {0}", label);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        public iResponse ResetFactory(String password)
        {
            // The password is appended unquoted.
            String cmd = String.Format("DIAGnostic:SYSTem:RESTore {0}", password);
            return OnExecuteCheckError(cmd);
        }


        
        #endregion

        /// <summary>
        /// 查询当前仪器开机界面的LOGO---只是查看打到应用程序的LOG-YK特殊的查询开机LOGO
        /// </summary>
        public iResponse<List<StartupLogosModel>> QueryCurrentLogo()
        {
            String cmd = String.Format("DIAGnostic:LOGO?");
            AnalyseReturnValueHandler<List<StartupLogosModel>> handler = delegate(String[] returnValue, out List<StartupLogosModel> result)
            {
                // Needs at least two comma fields; a one-field reply fails even if it names a
                // logo.
                String[] values = returnValue[0].Split(',');
                result = new List<StartupLogosModel>();
                if (values.Length > 1)
                {

                    foreach (String value in values)
                    {
                        // Each field is matched by substring against the names of the two
                        // StartupLogosModel members; fields matching neither are skipped, and at
                        // least one match is needed for success.
                        if (value.Contains(StartupLogosModel.Telveria.ToString())) result.Add(StartupLogosModel.Telveria);
                        else if (value.Contains(StartupLogosModel.ConST.ToString())) result.Add(StartupLogosModel.ConST);
                    }

                    if (result.Count != 0)
                        return true;
                    else return false;
                }
                else return false;
            };
            return OnExecute<List<StartupLogosModel>>(handler, cmd);
        }


        /// <summary>
        /// 设置钉开机logo--只能通过文件去删除LOGO、添加开机LOGO---2015-03-20 OK
        /// 均在Flash 盘内部进行存储LOGO的
        /// </summary>
        public iResponse SetOpenLogo(StartupLogosModel logo)
        {
            String fileName = String.Empty;

            // Maps each of the two members to its own .bmp file name; any other value leaves
            // fileName as String.Empty. DelLogo uses the same mapping.
            if (logo == StartupLogosModel.ConST)
                fileName = "ConST.bmp";
            else if (logo == StartupLogosModel.Telveria)
                fileName = "Telveria.bmp";

            String cmd = String.Format("DIAGnostic:LOGO \"{0}\"", fileName);

            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 删除开机LOGO
        /// 均在Flash 盘内部进行存储LOGO的
        /// </summary>
        public iResponse DelLogo(StartupLogosModel logosModel)
        {
            String fileName = String.Empty;

            if (logosModel == StartupLogosModel.ConST)
                fileName = "ConST.bmp";
            else if (logosModel == StartupLogosModel.Telveria)
                fileName = "Telveria.bmp";
            String cmd = String.Format("DIAGnostic:LOGO:DELete \"{0}\"", fileName);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置蓝牙挖机LOGO 只支持TCB
        /// 只能是BootLogo.PNG 图片，并且大小按照给定的比例进行
        /// 存储在 /Storage_Card中
        /// 默认已经添加过此图片--也是通过WIN7、8直接拷贝到"Storage_Card"中的
        /// </summary>
        public iResponse SetChangeStartLogo()
        {
            // The file name is fixed; this method takes no argument.
            String fileName = "BootLogo.png";
            String cmd = "DIAGnostic:BLOGo \"" + fileName + "\"";
            return OnExecuteCheckError(cmd);
        }



        /// <summary>
        /// 控制器指令传输方式
        /// </summary>
        /// <param name="command">以Base64格式传输的控制器指令</param>
        /// <param name="analyseHandler">返回值解析句柄</param>
        public iResponse<T> ControlTransmissionInstruction<T>(iCPPICommand command, AnalyseReturnValueHandler<T> analyseHandler)
        {
            // The binary command bytes are Base64-encoded and quoted inside a text command so they
            // can travel over the newline-terminated text channel; the call uses its own iPolicy.
            String cmd = String.Format("DIAGnostic:CONTroller:COMMand \"{0}\"", Convert.ToBase64String(command.Data));
            // The analyser receives the reply text, which the CPPI handlers above decode from
            // Base64 into a CDatagram.
            return OnExecute(analyseHandler, new iPolicy(3000, 600, 5), cmd);
        }
        /// <summary>
        /// 控制器指令传输方式-无反馈时使用
        /// </summary>
        /// <param name="command"></param>
        public iResponse ControlTransmissionInstructionNonQuery(iCPPICommand command)
        {
            // Same wrapping as ControlTransmissionInstruction, but through the non-query path with
            // no reply parsing.
            String cmd = String.Format("DIAGnostic:CONTroller:COMMand \"{0}\"", Convert.ToBase64String(command.Data));
            List<iResult> result = new List<iResult>();
            iResult temp = base.ExetuteNonQuery(cmd);
            result.Add(temp);
            return new iResponse(result); 
        }


        /// <summary>
        /// 查询控制器的序列号
        /// </summary>
        public iResponse<String> GetControllerSN()
        {
            String cmd = String.Format("DIAGnostic:CONTroller:IDN?");
            iResponse<String> result= InnerGetString(cmd);
            if (result.IsCorrect)
            {
                // Trims only on success, so a failed response keeps whatever Result it already
                // had.
                result.Result = result.Result.Trim();
            }
            return result;
        }

        /// <summary>
        /// 配置控制器的序列号
        /// </summary>
        public iResponse SetControllerSN(String sn)
        {
            // Normalises the serial number to exactly 20 characters: AB12 becomes AB12 followed by
            // 16 spaces, and a 25-character value is cut to its first 20. A null sn throws on
            // Trim.
            String setSN = sn.Trim();
            if (setSN.Length > 20)
            {
                setSN = setSN.Substring(0, 20);
            }
            else
            {
                setSN = setSN.PadRight(20);
            }
            String cmd = String.Format("DIAGnostic:CONTroller:IDN \"{0}\"", setSN);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 查询控制器的Tag
        /// </summary>
        public iResponse<String> GetControllerTag()
        {
            String cmd = String.Format("DIAGnostic:CONTroller:TAG?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 配置控制器的Tag
        /// </summary>
        public iResponse SetControllerTag(String tag)
        {
            String cmd = String.Format("DIAGnostic:CONTroller:TAG \"{0}\"", tag);
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 查询Fram数据
        /// </summary>
        public iResponse<String> GetFerroelectricData(String address, String dataLenth)
        {
            String cmd = String.Format("DIAGnostic:CONTroller:FRAM? {0},{1}", address, dataLenth);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 配置Fram数据 - 底层写数据多一位 忘了Power下
        /// </summary>
        public iResponse SetFerroelectricData(String address, String dataLength, String datas)
        {
            String cmd = String.Format("DIAGnostic:CONTroller:FRAM {0},{1},{2}", address, dataLength, datas);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置控制器比较电阻数据
        /// </summary>
        /// <param name="value"></param>
        public iResponse SetControllerComparisonResistanceData(double value)
        {
            // The fixed 3721 argument precedes the value here and is the only argument of the
            // matching getter.
            String ad = "3721";  
            String cmd = "DIAGnostic:CONTroller:COMParisonres " + ad + "," + value.ToString();
            return OnExecuteCheckError(new iPolicy(3000, 600, 3), cmd);
        }

        /// <summary>
        /// 查询控制器比较电阻数据
        /// </summary>
        public iResponse<double> GetControllerComparisonResistanceData()
        {           
            String ad = "3721"; 
            String cmd = "DIAGnostic:CONTroller:COMParisonres? " + ad;
            return InnerGetDouble(cmd);
        }


        /// <summary>
        /// 获取设备语言
        /// </summary>
        public iResponse<String> GetSysLanguage()
        {
            String cmd = String.Format("DIAGnostic:LANGuage?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 配置设备语言
        /// </summary>
        public iResponse SetSysLanguage(String quoteStr)
        {
            // The language tag is quoted and sent with a dedicated policy; the two presets below
            // pass zh-CN and en-US.
            String cmd = String.Format("DIAGnostic:LANGuage \"{0}\"", quoteStr);
            return OnExecuteCheckError(new iPolicy(3000, 600, 3), cmd);
        }

        /// <summary>
        /// 设置设备语言-中文
        /// </summary>
        public iResponse SetSysLanguageZH_CN()
        {
            return SetSysLanguage("zh-CN");
        }
        /// <summary>
        /// 设置设备语言-英文
        /// </summary>
        public iResponse SetSysLanguageEN_US()
        {
            return SetSysLanguage("en-US");
        }

        /// <summary>
        /// 查询电流源 VCCA +5V -2.5V +2.5V
        /// </summary>
        public iResponse<double[]> GetControllerPower()
        {
            // The 3 argument is part of the query; the reply needs at least 13 fields and fields
            // 10, 11 and 12 are kept.
            String cmd = String.Format("DIAGnostic:CONTroller:RUNinfo? 3");
            AnalyseReturnValueHandler<double[]> handler = delegate(String[] returnValue, out double[] result)
            {
                String[] values = returnValue[0].Split(',');
                result = new double[3];
                if (!(values.Length < 13))
                {
                    result[0] = Convert.ToDouble(values[10]);
                    result[1] = Convert.ToDouble(values[11]);
                    result[2] = Convert.ToDouble(values[12]);
                    return true;
                }
                else return false;
            };

            return OnExecute<double[]>(handler, cmd);
        }

        /// <summary>
        /// 查询电流源 VCCA +5V 
        /// </summary>
        public iResponse<double> GetControllerVCCA5V()
        {
            // Each single-rail getter issues a full RUNinfo query and keeps one element, so
            // reading all three costs three round trips; status and error code are copied from the
            // array response.
            iResponse<double[]> res = GetControllerPower();
            return new iResponse<double>(res.Content, res.IsCorrect, res.ErrorCode, res.Result[0]);
        }

        /// <summary>
        /// 查询电流源 VCCA -2.5V 
        /// </summary>
        public iResponse<double> GetControllerVCCA2_5V()
        {
            iResponse<double[]> res = GetControllerPower();
            return new iResponse<double>(res.Content, res.IsCorrect, res.ErrorCode, res.Result[1]);
        }

        /// <summary>
        /// 查询电流源 VCCA +2.5V
        /// </summary>
        public iResponse<double> GetControllerVEEA2_5V()
        {
            iResponse<double[]> res = GetControllerPower();
            return new iResponse<double>(res.Content, res.IsCorrect, res.ErrorCode, res.Result[2]);
        }


        /// <summary>
        /// 开启控制器电源
        /// </summary>
        public iResponse SetControllerPower(OpenCloseState state)
        {
            String cmd;
            if (state == OpenCloseState.Open)
            {
                // Open sends 1 and every other state sends 0, with a dedicated policy.
                cmd = String.Format("DIAGnostic:CONTroller:POWer 1");
            }
            else
            {
                cmd = String.Format("DIAGnostic:CONTroller:POWer 0");
            }
            return OnExecuteCheckError(new iPolicy(3000, 600, 3), cmd);
        }


        /// <summary>
        /// 开启控制器PID调节
        /// </summary>
        public iResponse SetControllerSoftClose(OpenCloseState state)
        {
            String cmd;
            if (state == OpenCloseState.Open)
            {
                cmd = String.Format("DIAGnostic:CONTroller:SOFTcutdown 1");
            }
            else
            {
                cmd = String.Format("DIAGnostic:CONTroller:SOFTcutdown 0");
            }
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 查询系统内部检测到的电压数据
        /// </summary>
        public iResponse<double> GetSystemVoltage()
        {
            String cmd = String.Format("DIAGnostic:SYSTem:INFOs:VOLTages?");
            AnalyseReturnValueHandler<double> handler = delegate(String[] returnValue, out double result)
            {
                String[] values = returnValue[0].Split(',');
                // The voltage record needs at least four fields: field 0 is read by GetSystem3_3V,
                // 1 here, 2 by GetSystem24V and 3 by GetSystem5V.
                if (!(values.Length < 4))
                {
                    result = Convert.ToDouble(values[1]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return OnExecute<Double>(handler, cmd);
        }

        /// <summary>
        /// 查询5V系统电压
        /// </summary>
        public iResponse<double> GetSystem5V()
        {
            String cmd = String.Format("DIAGnostic:SYSTem:INFOs:VOLTages?");
            AnalyseReturnValueHandler<double> handler = delegate(String[] returnValue, out double result)
            {
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 4))
                {
                    result = Convert.ToDouble(values[3]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return OnExecute<Double>(handler, cmd);
        }

        /// <summary>
        /// 查询24V系统电压
        /// </summary>
        public iResponse<double> GetSystem24V()
        {
            String cmd = String.Format("DIAGnostic:SYSTem:INFOs:VOLTages?");
            AnalyseReturnValueHandler<double> handler = delegate(String[] returnValue, out double result)
            {
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 4))
                {
                    result = Convert.ToDouble(values[2]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return OnExecute<Double>(handler, cmd);
        }
        /// <summary>
        /// 查询3.3V系统电压
        /// </summary>
        public iResponse<double> GetSystem3_3V()
        {
            String cmd = String.Format("DIAGnostic:SYSTem:INFOs:VOLTages?");
            AnalyseReturnValueHandler<double> handler = delegate(String[] returnValue, out double result)
            {
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 4))
                {
                    result = Convert.ToDouble(values[0]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return OnExecute<Double>(handler, cmd);
        }


        /// <summary>
        /// 设置进入检测画面
        /// </summary>
        public iResponse SetCheckerOpen()
        {
            String cmd = String.Format("DIAGnostic:SCREen:CHECker 1");
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置退出检测画面
        /// </summary>
        public iResponse SetCheckerClose()
        {
            String cmd = String.Format("DIAGnostic:SCREen:CHECker 0");
            return OnExecuteCheckError(cmd);
        }



        /// <summary>
        /// 进入、退出、切换检测功能
        /// </summary>
        /// <param name="function"></param>
        public iResponse SetCheckerOpen(ProgramFunction function)
        {
            String cmd;
            // The function enum goes as its integer after the leading 1, with a dedicated policy.
            cmd = String.Format("DIAGnostic:SCREen:CHECker 1,{0}", (Convert.ToInt32(function)));
            return OnExecuteCheckError(new iPolicy(3000, 300, 3), cmd);
        }

        /// <summary>
        /// 进入、退出、切换检测功能
        /// </summary>
        /// <param name="function"></param>
        public iResponse SetCheckerSelect(ProgramFunction function)
        {
            String cmd;
            // Leading 2 followed by the function number, with the default policy.
            cmd = String.Format("DIAGnostic:SCREen:CHECker 2,{0}", (Convert.ToInt32(function)));
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 自检状态查询 返回结果值--2015/06/30
        /// 黑屏，W，0x00, 所有自检项不在自检中
        /// OK按键，LBF_OK，0x10 按键自检已通过
        /// OK按键，LBF_OK 0x00 按键自检未通过
        /// 旋钮，ROTARYKNOBUP“Turn UP”，0x11, 自检通过
        /// 旋钮，ROTARYKNOBUP“Turn UP”，0x01, 未通过
        /// 旋钮，ROTARYKNOBDOWN“Turn Down”,  0x12, 自检通过。
        /// 旋钮，ROTARYKNOBDOWN“Turn Down”, 0x02, 未通过
        /// 语音，SOUNDTEST”Test Speaker”(色彩变化) ， 0x13, 自检通过
        /// 语音，SOUNDTEST”Test Speaker”(色彩变化)，0x03 ,未通过
        /// 触摸屏，TOUCHSCREENTEST “Drag”, 0x04 ， 初始状态
        /// 触摸屏，TOUCHSCREENTEST “Drag”，0x14, 自检通过
        /// 触摸屏，TOUCHSCREENTEST “Drag”，0x24,自检未通过
        /// 屏幕，COLORSCREENTEST(色彩变化) ，0x05， 初始状态
        /// 屏幕，COLORSCREENTEST(色彩变化) ，0x25, 无变化
        /// 屏幕，COLORSCREENTEST(色彩变化) ，0x15, 有变化
        /// SYSTEMMEM,内存检查,0x06,初始状态
        /// SYSTEMMEM,内存检查,0x16,通过
        /// 返回mak值  
        /// W - 0x01
        /// LBF_OK - 0x02
        /// ROTARYKNOBUP - 0x04",
        /// ROTARYKNOBDOWN - 0x08",
        /// SOUNDTEST -0x10",
        /// JTPTEST 0x20",
        /// TOUCHSCREENTEST - 0x40",
        /// COLOURSCREENTEST -0x80",
        /// SYSTEMMEM - 0x00000",
        /// </summary>
        public iResponse<List<String>> GetCheckerState()
        {
            // The text carries no question mark, yet a reply is expected and parsed;
            // GetCheckerResult sends the same text.
            String cmd = String.Format("DIAGnostic:SCREen:CHECker 3");
            AnalyseReturnValueHandler<List<String>> handler = delegate(String[] returnValue, out List<String> result)
            {
                List<String> resultList = new System.Collections.Generic.List<string>();
                // The reply is Base64 bytes; invalid text throws FormatException.
                Byte[] values = Convert.FromBase64String(returnValue[0]); result = null;
                
                if (!(values.Length < 3))
                {
                    //values[0] 代表缺损坏的点信息 values[0] = 0---原始状态；values[0] = 1--正常;values[0] = 1--在加载过程中
                    if (values[0] == 0)
                    {
                        // Byte 0 maps 0 to Badpixel, 1 to Touch and anything else to Speaker; byte
                        // 1 maps 0 to BeingTested and byte 2 maps 0 to TestFailure, non-zero
                        // giving the completion and success labels. Bytes 1, 1, 0 give Touch,
                        // TestCompletion, TestFailure.
                        resultList.Add("Badpixel");
                    }
                    else if (values[0] == 1)
                    {
                        resultList.Add("Touch");
                    }
                    else
                    { resultList.Add("Speaker"); }

                    if (values[1] == 0) resultList.Add("BeingTested");
                    else resultList.Add("TestCompletion");

                    if (values[2] == 0) resultList.Add("TestFailure");
                    else resultList.Add("TestSuccess");

                    result = resultList;
                    return true;
                }
                else
                {
                    // A reply under three bytes fails but still hands back the empty list rather
                    // than null.
                    result = resultList;
                    return false;
                }
            };
            return OnExecute<List<String>>(handler, cmd);
        }

        /// <summary>
        /// 自检结果查询
        /// 1――存在明显亮暗点 2――存在轻微亮暗点 255――代表初始化
        /// 返回结果清空函数关闭后自动清空
        /// </summary>
        public iResponse<List<int>> GetCheckerResult()
        {
            String cmd = String.Format("DIAGnostic:SCREen:CHECker 3");
            AnalyseReturnValueHandler<List<int>> handler = delegate(String[] returnValue, out List<int> result)
            {
                List<int> resultList = new System.Collections.Generic.List<int>();
                Byte[] values = Convert.FromBase64String(returnValue[0]); result = null;
                if (!(values.Length < 3))
                {
                    // Every byte becomes one list entry, so a 5-byte reply gives five ints.
                    foreach (byte v in values)
                    {
                        resultList.Add(v);
                    }
                    result = resultList;
                    return true;
                }
                else
                {
                    result = resultList;
                    return false;
                }
            };
            return OnExecute<List<int>>(handler, cmd);
        }

        /// <summary>
        ///  查询当前是否处在LOADER
        /// </summary>
        public iResponse<Boolean> GetControllerLoader()
        {
            String cmd = String.Format("DIAGnostic:CONTroller:LOADer?");
            AnalyseReturnValueHandler<Boolean> handler = delegate(String[] returnValue, out Boolean result)
            {
                String[] strArray = returnValue[0].Split(',');
                result = false;
                // Success requires the first field to be 0, which sets true; any other first field
                // fails the delegate instead of reporting false.
                if (strArray.Length >= 1 && strArray[0].Equals("0"))
                {
                    if(strArray[0].Equals("0"))
                    {
                        result=true;
                    }
                    else
                    {
                        result=false;
                    }
                    return true;
                }
                else return false;
            };
            return OnExecute<Boolean>(handler, cmd);
        }


        /// <summary>
        /// 查询控制器加载器版本  
        /// </summary>
        public iResponse<String> GetControllerLoaderVersion()
        {
            String cmd = String.Format("DIAGnostic:CONTroller:LOADer?");
            AnalyseReturnValueHandler<String> handler = delegate(String[] returnValue, out String result)
            {
                String[] strArray = returnValue[0].Split(',');
                result = String.Empty;
                if (strArray.Length >= 1 && strArray[0].Equals("0"))
                {
                    // Once the first field is 0, the second field is taken as the version text.
                    result = strArray[1];
                    return true;
                }
                else return false;
            };
            return OnExecute<String>(handler, cmd);
        }


        /// <summary>
        /// 查询USB MIV接口通信地址
        /// USB-1 USB-1.4.2
        /// </summary>
        public iResponse<List<string>> GetUSB_Location()
        {
            String cmd = String.Format("DIAGnostic:SYSTem:VPID?");
            AnalyseReturnValueHandler<List<string>> handler = delegate(String[] returnValue, out List<string> result)
            {
                result = new List<string>();
                String[] strArray = returnValue[0].Split(',');
                // The reply lists PID first and VID second, each as bare hexadecimal;
                // AllowHexSpecifier rejects a 0x prefix. ABCD,1234 means PID 0xABCD and VID
                // 0x1234.
                String strPID = strArray[0];
                String strVID = strArray[1];
                ushort ushortVID;
                ushort ushortPID;
                if (ushort.TryParse(strVID, NumberStyles.AllowHexSpecifier,
                    CultureInfo.InvariantCulture, out ushortVID)
                    && ushort.TryParse(strPID, NumberStyles.AllowHexSpecifier, 
                    CultureInfo.InvariantCulture, out ushortPID))
                {
                    List<DeviceProperties> lists = new List<DeviceProperties>();
                    Boolean isAdd = false;
                    // Searches connected USB devices with the ids the device reported, not the
                    // static VID and PID.
                    if (USBDevice.Find(ushortVID, ushortPID, ref lists))
                    {
                        foreach (DeviceProperties info in lists)
                        {
                            // Each distinct DeviceLocation is kept once, in the order Find
                            // returned them.
                            if (!result.Contains(info.DeviceLocation))
                            {
                                result.Add(info.DeviceLocation);
                                isAdd = true;
                            }
                        }
                        if (!isAdd)
                        {
                            result.Add(lists[0].DeviceLocation);
                        }
                        // Succeeds whenever both hex parses work and Find reports a match.
                        return true;
                    }
                }
                return false;
            };
            return OnExecute<List<string>>(handler, cmd);
        }


        /// <summary>
        /// 读取USB里的数据
        /// </summary>
        /// <param name="fileName"></param>
        public iResponse<string> ReadDatatoUSB(String fileName)
        {
            // The file name is placed under the Hard Disk root; backslashes are escaped for C#.
            String cmd = String.Format("MMEMory:DATA? \"\\Hard Disk\\{0}\"",fileName);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 向USB写入数据，追加或截断
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileData"></param>
        /// <param name="type"></param>
        public iResponse AddDatatoUSB(String fileName, String fileData, FileWriteType type)
        {
            String cmd;
            // APPend appends; every other FileWriteType truncates. DataAddtoStorageCard follows
            // the same rule.
            if (type == FileWriteType.APPend)
                cmd = String.Format("MMEMory:DATA  \"\\Hard Disk\\{0}\",{1},APPend", fileName, fileData);
            else
                cmd = String.Format("MMEMory:DATA  \"\\Hard Disk\\{0}\",{1},TRUNcate", fileName, fileData);

            return OnExecuteCheckError(cmd);
        }

        //当usb不存在时, 不能操作存储到Storage_Card
        /// <summary>
        /// 读取Storage_Card-USB里面的数据
        /// Storage_Card/TCB/ scnFilename.csv
        /// </summary>
        /// <param name="fileName"></param>
        public iResponse<string> DataReadtoStorageCard(String fileName)
        {
            String cmd = String.Format("MMEMory:DATA? \"\\Storage_Card\\{0}\"", fileName);
            return InnerGetString(cmd);
        }


        /// <summary>
        /// 写入Storage_Card的数据
        /// 当usb不存在时, 不能操作存储到Storage_Card,否则将出现错误报告
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileData"></param>
        /// <param name="type"></param>
        public iResponse DataAddtoStorageCard(String fileName, String fileData, FileWriteType type)
        {
            String cmd;
            if (type == FileWriteType.APPend)
                cmd = String.Format("MMEMory:DATA  \"\\Storage_Card\\{0}\",{1},APPend", fileName, fileData);
            else
                cmd = String.Format("MMEMory:DATA  \"\\Storage_Card\\{0}\",{1},TRUNcate", fileName, fileData);

            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 检查Storage_Card的状态
        /// 返回true为存在
        /// 返回false为不存在
        /// </summary>
        public iResponse<Boolean> StorageCardState()
        {
            String cmd = String.Format("MMEMory:EXISt:DIREctory? \"\\Storage_Card\"");

            AnalyseReturnValueHandler<bool> handler = delegate(String[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    // Exact, case-sensitive comparison: only TRUE gives true, so True reads as
                    // false.
                    if (returnValue[0] == "TRUE")
                        result = true;
                    else result = false;
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return OnExecute<Boolean>(handler, cmd);
        }
        /// <summary>
        /// 检查Storage_Disk的状态
        /// 返回true为存在
        /// 返回false为不存在
        /// </summary>
        public iResponse<Boolean> USBdriveState()
        {
            String cmd = String.Format("MMEMory:EXISt:DIREctory? \"\\Hard Disk\"");

            AnalyseReturnValueHandler<bool> handler = delegate(String[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    // Uses Convert.ToBoolean, so True or False in any case is accepted, and other
                    // text throws.
                    result = Convert.ToBoolean(returnValue[0]);
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return OnExecute<Boolean>(handler, cmd);
        }

        /// <summary>
        /// 查询wifi MAC地址
        /// </summary>
        public iResponse<String> GetWiFiAddress()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:WLAN:MAC?");            
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 查询ethernet MAC地址
        /// </summary>
        public iResponse<String> GetEthernetAddress()
        {
            String cmd = String.Format("SYSTem:COMMunicate:SOCKet:ETHernet:PHYSicaladdress?");
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置GPIO2Init
        /// </summary>
        /// 8个引脚:
        /// PU-11(I2C_DA0)[所有引脚自动上下拉都已启用]
        /// PD-25(I2C_CL0)
        /// PU-28(TEST_MODE40)
        /// PD-15(USB_DET)
        /// PU-13(SYS_HD_TEMP_ADC)
        /// PU-26(COOLING)
        /// PD-23(BACK_UP1)
        /// PD-22(BACK_UP2)
        /// 各个入口允许的数值：
        ///     0 disable  禁用引脚
        ///     1 input    引脚作为输入
        ///     2 output   引脚作为输出
        public iResponse SetGPIO2Init()
        { 
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,0,0,0,0,0,0,0");
            // The write is tried up to five times with a 500 ms sleep between failures: attempts
            // run at j = 0 to 4, and after the fifth failure j is 4 and the loop breaks.
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++; 
            } 
            //2:check gpio init
            Thread.Sleep(500);
            // The outcome rests only on this read-back after a further 500 ms; a write that failed
            // five times is not reported separately.
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            // The all-zero configuration must read back as exactly 0.
            if (res.IsCorrect && res.Result == "0")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Each of these pin methods sets a single 1 in one of the eight slots and succeeds only if
        /// the read-back is exactly 2; this one sets slot 0.
        /// </summary>
        public iResponse SetGPIO2_RELAY3()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 1,0,0,0,0,0,0,0");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Same write, retry and read-back sequence with slot 1 set.
        /// </summary>
        public iResponse SetGPIO2_RELAY2()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,1,0,0,0,0,0,0");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Same sequence with slot 2 set.
        /// </summary>
        public iResponse SetGPIO2_RELAY1()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,0,1,0,0,0,0,0");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Same sequence with slot 3 set.
        /// </summary>
        public iResponse SetGPIO2_HOT()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,0,0,1,0,0,0,0");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Same sequence with slot 4 set.
        /// </summary>
        public iResponse SetGPIO2_COOL()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,0,0,0,1,0,0,0");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Same sequence with slot 5 set.
        /// </summary>
        public iResponse SetGPIO2_BACKUP2()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,0,0,0,0,1,0,0");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Same sequence with slot 6 set.
        /// </summary>
        public iResponse SetGPIO2_BACKUP1()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,0,0,0,0,0,1,0");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }
        /// <summary>
        /// Same sequence with slot 7 set.
        /// </summary>
        public iResponse SetGPIO2_NC()
        {
            //1:write gpio init
            String cmd = String.Format("TESTmode:Data 0,0,0,0,0,0,0,1");
            int j = 0;
            while (!OnExecuteCheckError(cmd).IsCorrect)
            {
                if (j > 3)
                {
                    break;
                }
                Thread.Sleep(500);
                j++;
            }
            //2:check gpio init
            Thread.Sleep(500);
            String cmd1 = String.Format("TESTmode:Data?");
            iResponse<String> res = InnerGetString(cmd1);
            if (res.IsCorrect && res.Result == "2")
            { return new iResponse(res.Content, true, res.ErrorCode); }
            else { return new iResponse(res.Content, false, res.ErrorCode); }
        }


        

        /// <summary>
        /// 初始化设备
        /// </summary>
        public override void Initialize()
        {
            // The query text is fixed; the reply is split on colons.
            string cmd = "255:R:OVER";
            iResponse<String> result = InnerGetString(cmd);
            if (result.IsCorrect)
            {
                String[] values = result.Result.Split(new Char[] { ':' });
                // Needs more than three parts, with part 1 F, part 2 OVER and part 3 containing
                // ECHO; a reply such as x:F:OVER:ECHO sets IsSupportECHO. Nothing here sets it
                // back to false.
                if (values.Length > 3)
                {
                    if (values[1] == "F" && values[2] == "OVER")
                    {
                        if (values[3].Contains("ECHO"))
                        {
                            IsSupportECHO = true;
                        }
                        
                    }
                }
            }
        }
        /// <summary>
        /// 检查是否存在
        /// </summary>
        public override bool IsExist()
        {
            // Existence is judged from DIAGnostic:VERSion?: the device must answer and the text
            // must contain TCB in any letter case.
            iResponse<String> result =  GetVersion();
            if (result.IsCorrect)
            {
                if (isTCB(result.Result)) 
                    return true;
                else return false;
            }
            else return false;
        }
        /// <summary>
        /// 获取具体型号的名称
        /// </summary>
        public override string GetName()
        {
            // On success the model string also replaces base.Name; on failure Name is left
            // unchanged and an empty string is returned.
            iResponse<String> result = GetDevType();

            if (result.IsCorrect)
            {
                base.Name = result.Result;
                return result.Result;
            }
            else return String.Empty;
        }


        /// <summary>
        /// 获取SN
        /// 必须等待设备启动成功后再调用此方法
        /// </summary>
        public override string GetSN()
        {
            // Same pattern for SN through GetSerialNumber.
            iResponse<String> result = GetSerialNumber();
            if (result.IsCorrect)
            {
                base.SN = result.Result;
                return result.Result;
            }
            else return String.Empty;
        }

        #region 私有函数
        private Boolean isTCB(String versionPrefix)
        {
            // Case-insensitive substring test; a null argument throws on ToUpper.
            if (versionPrefix.ToUpper().Contains("TCB")) return true;
            else return false;
        }



       /// <summary>
       /// 设置设定的温度与控制单位
       /// </summary>
       /// <param name="t"></param>
       /// <param name="cmd"></param>
        private iResponse InnerSetTemperature(Temperature t, params String[] cmd)
        {
            // Success needs at least two fields, a recognised unit code in field 1 and a parsable
            // number in field 0; then t.Unit must equal that unit and t.Value must have no more
            // than seven decimals.
            AnalyseReturnValueHandler handler = delegate(String[] returnValue)
            {
                String[] values = returnValue[0].Split(',');
                if (!(values.Length < 2))
                {
                    Unit unit=TemperatureUnit.unknown;
                    if (GetUnitByID(values[1],out unit))
                    {
                        double result;
                        if (iAnalyzer.ICStringToDouble(values[0], out result))
                        {
                            return Math.Round(t.Value, 7) == t.Value && t.Unit == unit;
                        }
                    }
                }
                return false;
            };

            return OnExecute(handler, cmd);
        }
        
        /// <summary>
        /// 特殊的切分数据
        /// </summary>
        private iResponse<String> InnerGetString(params String[] cmd)
        {
            // Returns the raw reply text through the inherited OnExecute.
            return OnExecute(cmd);
        }
        /// <summary>
        /// 获取32字节整形
        /// </summary>
        private iResponse<Int32> InnerGetInt32(params String[] cmd)
        {
            AnalyseReturnValueHandler<int> handler = delegate(String[] returnValue, out int result)
            {
                if (returnValue[0].Length > 0)
                {
                    // Convert.ToInt32 throws on non-numeric text; only an empty reply returns
                    // false.
                    result = Convert.ToInt32(returnValue[0]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };

            // Same policy shape as GetControllingTemperatureStatus: a larger first value and the
            // default terminators.
            var policy1 = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute<Int32>(handler, policy1, cmd);
        }


        /// <summary>
        /// 内部获取数值数据
        /// </summary>
        private iResponse<Double> InnerGetDouble(params String[] cmd)
        {
            AnalyseReturnValueHandler<Double> handler = delegate(String[] returnValue, out double result)
            {
                if (returnValue[0].Length > 0)
                {
                    // Success depends only on the reply being non-empty.
                    DataConverter.ICStringToDouble(returnValue[0], out result);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };

            var policy1 = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute<Double>(handler, policy1, cmd);
        }

        /// <summary>
        /// 内部获取开关型的状态
        /// </summary>
        private iResponse<Boolean> InnerGetBoolean(params String[] cmd)
        {
            AnalyseReturnValueHandler<Boolean> handler = delegate(String[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    result = returnValue[0].Equals("1");
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };

            var policy1 = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute<Boolean>(handler, policy1, cmd);
        }

        /// <summary>
        /// 内部获取Version
        /// </summary>
        private iResponse<Data.Common.iVersion> InnerGetiVersion(String cmd)
        {
            AnalyseReturnValueHandler<iVersion> handler = delegate(String[] returnValue, out iVersion result)
            {
                // The reply is parsed into an iVersion, and any version whose prefix lacks TCB
                // fails, so this helper also serves as the device-type check behind
                // GetDeviceModel.
                result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                if (isTCB(result.Prefix)) return true;
                else return false;
            };
            return OnExecute<Data.Common.iVersion>(handler, cmd);
        }

        private iResponse InnerSetParameter(String p, params String[] cmd)
        {
            AnalyseReturnValueHandler_Check<String> handler = delegate(String[] returnValue, String parameter)
            {
                // Succeeds only when the reply equals p exactly.
                return returnValue[0] == parameter;
            };
            return OnExecute<String>(handler, p, cmd);
        }

        private iResponse<OpenCloseState> InnerGetOpenCloseState(String cmd)
        {
            AnalyseReturnValueHandler<OpenCloseState> handler = delegate(String[] returnValue, out OpenCloseState result)
            {
                // Accepts 1, ON or RUNNING as Open and 0, OFF or EXITED as Close, the words in any
                // letter case; anything else is UnKnown and fails.
                if (returnValue[0].Equals("1") || returnValue[0].ToUpper().Equals("ON") || returnValue[0].ToUpper().Equals("RUNNING"))
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                else if (returnValue[0].Equals("0") || returnValue[0].ToUpper().Equals("OFF") || returnValue[0].ToUpper().Equals("EXITED"))
                {
                    result = OpenCloseState.Close;
                    return true;
                }
                else
                {
                    result = OpenCloseState.UnKnown;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(handler, cmd);
        }


      
    

        private iResponse<TemperatureRange> InnerGetTemperatureRange(String cmd)
        {
            AnalyseReturnValueHandler<TemperatureRange> handler = delegate(String[] returnValue, out TemperatureRange range)
            {
                String[] values = returnValue[0].Split(',');
                // Expects lower,upper,unitcode: 0,100,1001 gives 0 to 100 in Celsius.
                if (!(values.Length < 3))
                {
                    Unit unit=TemperatureUnit.unknown;
                    if (GetUnitByID(values[2], out unit))
                    {
                        double lower, upper;
                        if (iAnalyzer.ICStringToDouble(values[0], out lower)
                            && iAnalyzer.ICStringToDouble(values[1], out upper))
                        {
                            range = new TemperatureRange(lower, upper, unit);
                            return true;
                        }
                    }
                }
                range = default(TemperatureRange);
                return false;
            };
            return OnExecute<TemperatureRange>(handler, cmd);
        }

        /// <summary>
        /// 内部获取数值温度
        /// </summary>
        private iResponse<Temperature> InnerGetTemperature(String cmd)
        {
            AnalyseReturnValueHandler<Temperature> handler = delegate(String[] returnValue, out Temperature range)
            {
                String[] values = returnValue[0].Split(',');
                // Expects value,unitcode, for example 25.5,1001; extra fields are ignored.
                if (values.Length > 1)
                {
                    Unit unit=TemperatureUnit.unknown;
                    if (GetUnitByID(values[1],out unit))
                    {
                        double value;
                        if (iAnalyzer.ICStringToDouble(values[0], out value))
                        {
                            range = new Temperature(value, unit);
                            return true;
                        }
                    }
                }
                // On any failure the out value is default(Temperature).
                range = default(Temperature);
                return false;
            };
            return OnExecute<Temperature>(handler, cmd);
        }



        private bool GetUnitByID(String unitID, out Unit unit)
        {
            // Maps device unit codes to Unit values. A non-integer or unlisted code returns false,
            // while 32767 is accepted and maps to Unit.unknown with true.
            unit = Unit.unknown;
            int value;
            if (!int.TryParse(unitID, out value)) return false;
            // Codes: 1000 K, 1001 C, 1002 F, 1003 R, 999 Re, 1209, 1211 and 1212 for A, mA and uA,
            // 1240 and 1241 for V and mV, 1281 Ohm, 1284 kOhm, 1283 MOhm, 1342 Percent.
            if (value == 1000)
                unit = TemperatureUnit.K;
            else if (value == 1001)
                unit = TemperatureUnit.C;
            else if (value == 1002)
                unit = TemperatureUnit.F;
            else if (value == 1003)
                unit = TemperatureUnit.R;
            else if (value == 999)
                unit = TemperatureUnit.Re;
            else if (value == 1209)
                unit = CurrentUnit.A;
            else if (value == 1211)
                unit = CurrentUnit.mA;
            else if (value == 1212)
                unit = CurrentUnit.uA;
            else if (value == 1240)
                unit = VoltageUnit.V;
            else if (value == 1241)
                unit = VoltageUnit.mV;
            else if (value == 1281)
                unit = ResistanceUnit.Ohm;
            else if (value == 1284)
                unit = ResistanceUnit.kOhm;
            else if (value == 1283)
                unit = ResistanceUnit.MOhm;
            else if (value == 1342)
                unit = PercentUnit.Percent;
            else if (value == 32767)
                unit = Unit.unknown;
            else
                return false;

            return true;
        }

        /// <summary>
        /// Inverse of GetUnitByID for every listed unit; any other unit, including Unit.unknown,
        /// becomes 32767, which GetUnitByID reads back as Unit.unknown.
        /// </summary>
        private String GetUnitID(Unit unit)
        {
            if (unit == TemperatureUnit.K)
            {
                return "1000";
            }
            else if (unit == TemperatureUnit.C)
            {
                return "1001";
            }
            else if (unit == TemperatureUnit.F)
            {
                return "1002";
            }
            else if (unit == TemperatureUnit.R)
            {
                return "1003";
            }
            else if (unit == TemperatureUnit.Re)
            {
                return "999";
            }
            else if (unit == CurrentUnit.A)
            {
                return "1209";
            }
            else if (unit == CurrentUnit.mA)
            {
                return "1211";
            }
            else if (unit == CurrentUnit.uA)
            {
                return "1212";
            }
            else if (unit == VoltageUnit.V)
            {
                return "1240";
            }
            else if (unit == VoltageUnit.mV)
            {
                return "1241";
            }
            else if (unit == ResistanceUnit.Ohm)
            {
                return "1281";
            }
            else if (unit == ResistanceUnit.MOhm)
            {
                return "1283";
            }
            else if (unit == ResistanceUnit.kOhm)
            {
                return "1284";
            }
            else if (unit == PercentUnit.Percent)
            {
                return "1342";
            }
            else
            {
                return "32767";
            }
        }
        #endregion

    }
}
