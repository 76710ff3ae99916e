/*
 * Drives an RTC calibrator over a text protocol whose commands are built and parsed by telegram
 * item classes. Each public operation builds a command string from the counter index and then
 * advances it. It passes a delegate that strips the reply header with GetResponseXmlStr and
 * resolves the XML, and OnExecuteCheckError or the base OnExecute runs the send-and-check loop.
 * Log-on and set-temperature are two-step exchanges: a request whose reply must be an event, then
 * an event response that must itself be answered. GetDeviceInfo is the single source of serial,
 * model, software version and set-temperature range, which GetSN, IsExist and GetTemperatureRange
 * reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Cyrivik.RTC;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Cyrivik.Xml.RTC
{
    public class RTCBase : CyrivikXmlDeviceBase
    {
        #region 常量定义

        /// <summary>
        /// Offset from kelvin to Celsius: adding it to a kelvin value gives degrees Celsius, e.g.
        /// 300 K + (-273.15) = 26.85 °C.
        /// </summary>
        private const double ABSOLUTE_ZERO = -273.15;

        #endregion

        /// <summary>
        /// 测温范围的下限（摄氏度）。
        /// </summary>
        public double lrvCelsius
        {
            get
            {
                return _lrvCelsius;
            }
            set
            {
                _lrvCelsius = value;
            }
        }

        /// <summary>
        /// 测温范围的上限（摄氏度）。
        /// </summary>
        public double urvCelsius
        {
            get
            {
                return _urvCelsius;
            }
            set
            {
                _urvCelsius = value;
            }
        }

        #region 字段定义

        /// <summary>
        /// Passed to each GetCommandStr call. Every method advances it after building a command
        /// except GetDeviceInfo, which reads it without advancing it.
        /// </summary>
        private int index = 0;
        private bool isLogOn = false;
        /// <summary>
        /// Both bounds stay NaN until a GetDeviceInfo reply is resolved, and GetTemperatureRange
        /// reports failure while either bound is NaN.
        /// </summary>
        private double _lrvCelsius = double.NaN;
        private double _urvCelsius = double.NaN;

        /// <summary>
        /// 使用本单元指定的温度单位通讯。
        /// </summary>
        public static Unit calibratorTempUnit = TemperatureUnit.K;

        #endregion

        #region 构造方法

        public RTCBase(string serialPortName) : base(serialPortName) { }

        public RTCBase(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { }

        public RTCBase(System.Net.IPAddress ipAddress, int port) : base(ipAddress, port) { }

        public RTCBase(CommSettings settings) : base(settings) { }

        #endregion

        #region 方法定义

        /// <summary>
        /// Default serial settings are 9600 baud, 8 data bits, one stop bit and no parity.
        /// Policy.TryCount applies inside each Execute call, while RetryCount and RetryTimeSpan (in
        /// ms) drive the outer loop in OnExecuteCheckError.
        /// </summary>
        public override void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8,
                System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));
            this.Name = "RTC";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
            this.Policy.RequestTimeOut = 3000;
            this.Policy.TryCount = 3;
            this.RetryCount = 2;
            this.RetryTimeSpan = 300;
        }

        /*<?xml version="1.0" encoding="UTF-8"?>
         *<!-- Length: 548 -->
         *<Msg>
         *<ProtoVer Value="1"/>
         *<Telegram Type="CallRequest"/>
         *<Component Name="Instrument"/>
         *<Instrument>
         *  <Serial Value="TELBEZO-6488-61816-935"/>
         *  <ModelId Value="650532"/>
         *  <MinMaxSetTemperature>
         *      <MaxTemperature Value="-7315" Unit="K"/>
         *      <MinTemperature Value="-1" Unit="K"/>
         *  </MinMaxSetTemperature>
         *</Instrument>
         *</Msg>*/
        /// <summary>
        /// 解析规则：前四行为报文头，其后按Length指定的长度截取XML字符串。
        /// </summary>
        /// <param name="datab"></param>
        /// <param name="commandb"></param>
        /// <returns></returns>
        private string GetResponseXmlStr(byte[] datab, byte[] commandb)
        {
            // The reply is read as ASCII and split on carriage returns, with line feeds trimmed,
            // so a header line "X\r\n" becomes "X". Fewer than five pieces means there is no
            // four-line header plus body, and the result is an empty string.
            string datas = Encoding.ASCII.GetString(datab, 0, datab.Length);
            List<string> arr = datas.Split('\r').ToList().ConvertAll<string>(x => x.Trim('\n'));
            if (arr.Count > 4)
            {
                try
                {
                    int partLength = 0;
                    // The body length is taken from the text after the first colon on the first
                    // header line. With no colon it stays 0, and the result is an empty string.
                    var arr2 = arr[0].Split(':'); if (arr2.Length > 1) { partLength = int.Parse(arr2[1]); }
                    // The body's byte offset is recomputed by rejoining the four header lines with
                    // CRLF and adding one blank line, so the header must be exactly four lines
                    // followed by an empty line. Example: a 60-byte header, Length 548 and a
                    // 500-byte buffer give count = min(548, 440) = 440.
                    string pcmd = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}", arr[0], arr[1], arr[2], arr[3]);
                    byte[] pcmdb = Encoding.ASCII.GetBytes(pcmd + "\r\n\r\n");
                    int startIndex = pcmdb.Length; int count = Math.Min(partLength, datab.Length - startIndex);
                    byte[] valb = new byte[count];
                    // If the buffer is shorter than the rebuilt header, count is negative and the
                    // array allocation throws. The catch then yields an empty string.
                    Array.Copy(datab, startIndex, valb, 0, valb.Length);
                    string vals = Encoding.ASCII.GetString(valb, 0, valb.Length);
                    return vals;
                }
                catch { }
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes RetryCount + 1 attempts (3 with the defaults), sleeping RetryTimeSpan ms between
        /// attempts but not after the last one. An attempt counts only if the transport result is
        /// correct and the delegate accepts the data, so a correct but rejected reply is retried
        /// too. Success returns every attempt's result, and failure returns them together with a
        /// new iErrorCode.
        /// </summary>
        protected iResponse OnExecuteCheckError(AnalyseReturnValueHandler_Byte analyseReturnValue, string cmd)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>(); iErrorCode errorCode = new iErrorCode();
                for (int i = 0; ; i++)
                {
                    var result = Execute(new iTextCommand(cmd), this.Policy);
                    results.Add(result);
                    if (result.IsCorrect)
                    {
                        if (analyseReturnValue(result.Data)) { return new iResponse(results); }
                    }
                    if (i >= RetryCount) { break; }
                    System.Threading.Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse(results, errorCode);
            }
        }

        /// <summary>
        /// 获取当前登入状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetIsLoggedOn()
        {
            // The reply is resolved with a Get_response item, and its Value becomes the result. An
            // empty or unresolvable reply gives false with the result set to false.
            IsLoggedOn cmd = new IsLoggedOn(TelegramType.Get_request);
            string command = cmd.GetCommandStr(index); index++;
            AnalyseReturnValueHandler_Byte<bool> analyseReturnValue = delegate (byte[] returnValue, out bool value)
            {
                value = false;
                if (returnValue.Length == 0) { return false; }
                IsLoggedOn realCmd = new IsLoggedOn(TelegramType.Get_response);
                byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command);
                string datas = GetResponseXmlStr(returnValue, tempb);
                if (realCmd.Resolve(datas))
                {
                    value = realCmd.Value;
                    return true;
                }
                return false;
            };
            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 增加登入功能
        /// </summary>
        /// <returns></returns>
        public override iResponse SetLogOn()
        {
            // The first step sends the log-on call. Its reply is resolved as RemoteStatusChanged
            // and is accepted only if it is an Event telegram.
            LogOn cmd = new LogOn(TelegramType.Call_request);
            string command = cmd.GetCommandStr(index); index++;
            AnalyseReturnValueHandler_Byte analyseReturnValue = delegate (byte[] returnValue)
            {
                if (returnValue.Length == 0) { return false; }
                RemoteStatusChanged realCmd = new RemoteStatusChanged(TelegramType.Get_response);
                byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command);
                string datas = GetResponseXmlStr(returnValue, tempb);
                if (realCmd.Resolve(datas) && realCmd.Telegram == TelegramType.Event)
                {
                    return true;
                }
                return false;
            };
            var rsp = OnExecuteCheckError(analyseReturnValue, command);
            // Only after that event is accepted is an event response sent back. Its reply must
            // resolve as a boolean telegram, and the response from this second exchange is what
            // the caller gets. If the first step fails, its response is returned and nothing else
            // is sent.
            if (rsp.IsCorrect)
            {
                RemoteStatusChanged cmd2 = new RemoteStatusChanged(TelegramType.Event_response);
                string command2 = cmd2.GetCommandStr(index); index++;
                AnalyseReturnValueHandler_Byte analyseReturnValue2 = delegate (byte[] returnValue)
                {
                    if (returnValue.Length == 0) { return false; }
                    TelegramValueOfBoolean realCmd = new TelegramValueOfBoolean();
                    byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command2);
                    string datas = GetResponseXmlStr(returnValue, tempb);
                    if (realCmd.Resolve(datas))
                    {
                        return true;
                    }
                    return false;
                };
                return OnExecuteCheckError(analyseReturnValue2, command2);
            }
            return rsp;
        }

        /// <summary>
        /// 增加登出功能
        /// </summary>
        /// <returns></returns>
        public override iResponse SetLogOff()
        {
            // Unlike log-on, this is a single exchange. The same LogOff item resolves the reply,
            // which is accepted only if it is a Call_response.
            LogOff cmd = new LogOff(TelegramType.Call_request);
            string command = cmd.GetCommandStr(index); index++;
            AnalyseReturnValueHandler_Byte analyseReturnValue = delegate (byte[] returnValue)
            {
                if (returnValue.Length == 0) { return false; }
                byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command);
                string datas = GetResponseXmlStr(returnValue, tempb);
                if (cmd.Resolve(datas) && cmd.Telegram == TelegramType.Call_response)
                {
                    return true;
                }
                return false;
            };
            return OnExecuteCheckError(analyseReturnValue, command);
        }

        /// <summary>
        /// 设置目标温度，若当前目标温度已相同则不再下发。
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        public override iResponse SetTargetTemperature(Temperature celsius)
        {
            // Reads the current setpoint first. When it equals the requested value, the method
            // returns success with that read's content and sends no set command. If the read
            // fails, the set goes ahead.
            iResponse<Temperature> getResponse = this.GetTargetTemperature();
            if (getResponse.IsCorrect && getResponse.Result == celsius)
            {
                return new iResponse(getResponse.Content, true, new iErrorCode());
            }

            // The setpoint is converted to the static calibratorTempUnit, which all instances
            // share, before the command is built. Readings, in contrast, are always taken as
            // kelvin.
            SETTemperature realCmd = new SETTemperature(TelegramType.Set_request, celsius.ToUnit(calibratorTempUnit).Value);
            string command = realCmd.GetCommandStr(index); index++;
            AnalyseReturnValueHandler_Byte analyseReturnValue = delegate (byte[] returnValue)
            {
                if (returnValue.Length == 0) { return false; }
                SETTemperatureChanged tmpRes = new SETTemperatureChanged(TelegramType.Set_response);
                byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command);
                string datas = GetResponseXmlStr(returnValue, tempb);

                // The set reply is accepted only as a SETTemperatureChanged telegram of type
                // Event.
                if (tmpRes.Resolve(datas) && tmpRes.Telegram == TelegramType.Event)
                {
                    return true;
                }

                return false;
            };
            var rsp = OnExecuteCheckError(analyseReturnValue, command);

            if (rsp.IsCorrect)
            {
                // Acknowledges the change event. The reply to this acknowledgement is resolved
                // with the original SETTemperature item.
                SETTemperatureChanged cmd2 = new SETTemperatureChanged(TelegramType.Event_response);
                string command2 = cmd2.GetCommandStr(index); index++;
                AnalyseReturnValueHandler_Byte analyseReturnValue2 = delegate (byte[] returnValue)
                {
                    if (returnValue.Length == 0) { return false; }
                    byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command2);
                    string datas = GetResponseXmlStr(returnValue, tempb);
                    if (realCmd.Resolve(datas))
                    {
                        return true;
                    }
                    return false;
                };
                return OnExecuteCheckError(analyseReturnValue2, command2);
            }
            return rsp;
        }

        /// <summary>
        /// 读取目标温度（摄氏度）。
        /// </summary>
        /// <returns></returns>
        public override iResponse<Temperature> GetTargetTemperature()
        {
            SETTemperature realCmd = new SETTemperature(TelegramType.Get_request);
            string command = realCmd.GetCommandStr(index); index++;
            AnalyseReturnValueHandler_Byte<Temperature> analyseReturnValue = delegate (byte[] returnValue, out Temperature result)
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0) { return false; }

                byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command);
                string datas = GetResponseXmlStr(returnValue, tempb);

                if (realCmd.Resolve(datas))
                {
                    // The device setpoint arrives in kelvin and is converted to Celsius, e.g. 300
                    // K becomes 26.85 °C.
                    result = new Temperature(realCmd.SetpointKelvin, TemperatureUnit.K).ToUnit(TemperatureUnit.C);
                    return true;
                }
                return false;
            };
            return OnExecute<Temperature>(analyseReturnValue, command);
        }

        /// <summary>
        /// 读取当前温度（摄氏度）。
        /// </summary>
        /// <returns></returns>
        public override iResponse<Temperature> GetCurrentTemperature()
        {
            LiveSensors cmd = new LiveSensors(TelegramType.Get_request);
            string command = cmd.GetCommandStr(index); index++;
            AnalyseReturnValueHandler_Byte<Temperature> analyseReturnValue = delegate (byte[] returnValue, out Temperature result)
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0) { return false; }

                byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command);
                string datas = GetResponseXmlStr(returnValue, tempb);
                if (cmd.Resolve(datas))
                {
                    // The live sensor reading also arrives in kelvin and is converted to Celsius
                    // in the same way.
                    result = new Temperature(cmd.Value.TemperatureValueKelvin, TemperatureUnit.K).ToUnit(TemperatureUnit.C);
                    return true;
                }
                return false;
            };
            return OnExecute<Temperature>(analyseReturnValue, command);
        }

        /// <summary>
        /// Returns base.SN whatever the query result. After a failed query it still holds the last
        /// serial stored, which is empty after ConstructDefaultInfo.
        /// </summary>
        public override string GetSN()
        {
            var rsp = GetDeviceInfo();
            return base.SN;
        }

        /// <summary>
        /// The device counts as present only if a device-info exchange succeeds within the retry
        /// loop.
        /// </summary>
        public override bool IsExist()
        {
            return GetDeviceInfo().IsCorrect;
        }

        public override iResponse GetDeviceInfo()
        {
            CalibratorDevice cmd = new CalibratorDevice(TelegramType.Get_request);
            string command = cmd.GetCommandStr(index);
            AnalyseReturnValueHandler_Byte analyseReturnValue = delegate (byte[] returnValue)
            {
                if (returnValue.Length == 0) { return false; }

                byte[] tempb = System.Text.Encoding.ASCII.GetBytes(command);
                string datas = GetResponseXmlStr(returnValue, tempb);
                if (cmd.Resolve(datas))
                {
                    base.SN = cmd.Value.Serial;
                    // Inserts a dot after the first character of CBSWVersion, so "123" becomes
                    // "1.23".
                    this.softversion = cmd.Value.CBSWVersion.Insert(1, ".");
                    this.model = cmd.Value.ModelId.ToString();
                    // The limits arrive in kelvin, and adding ABSOLUTE_ZERO stores them in
                    // Celsius, so a 0 K minimum becomes -273.15 °C.
                    this.lrvCelsius = cmd.Value.MinMaxSetTemperature_MinTemperatureKelvin + ABSOLUTE_ZERO;
                    this.urvCelsius = cmd.Value.MinMaxSetTemperature_MaxTemperatureKelvin + ABSOLUTE_ZERO;
                    return true;
                }
                return false;
            };
            return OnExecuteCheckError(analyseReturnValue, command);
        }

        public override iResponse<TemperatureRange> GetTemperatureRange()
        {
            var res = this.GetDeviceInfo();
            // Success requires both a successful query and two non-NaN bounds, and an infinite
            // maximum passes this check. Otherwise the method returns TemperatureRange.Empty with
            // the query's content and error code.
            if (res.IsCorrect && !(double.IsNaN(lrvCelsius) || double.IsNaN(urvCelsius)))
            {
                return new iResponse<TemperatureRange>(res.Content, true, res.ErrorCode, 
                    new TemperatureRange(lrvCelsius, urvCelsius, TemperatureUnit.C));
            }
            return new iResponse<TemperatureRange>(res.Content, false, res.ErrorCode, TemperatureRange.Empty);
        }

        #endregion
    }
}
