/*
 * Talks to a temperature device over text commands. Every constructor ends in
 * ConstructDefaultInfo, which sets serial defaults, ASCII encoding, timeouts and the retry count.
 * Query methods (Initialize, GetCurrentTemperature, GetTargetTemperautre) pass a command and a
 * reply parser to OnExecute, which re-sends until the parser succeeds or RetryCount attempts are
 * used. Action methods (StartControl, Standby, SetTargetTemperature) call Execute once with this
 * class's Policy and wrap the single result. SN and Version are filled only as a side effect of
 * Initialize's reply parsing, so IsExist and GetVersion depend on Initialize having run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;

using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain.Thermology;


namespace Selbera.Comm.Devices.Kambic.Base
{
    /// <summary>
    /// Kambic 基类
    /// 协议参考：Kambic心跳台使用手册VER2.0.pdf
    /// </summary>
    public class Kambic_Base : BaseDevice
    {
        #region 构造

        public Kambic_Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {

            ConstructDefaultInfo();
        }

        public Kambic_Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// 通过串口通讯
        /// </summary>
        public Kambic_Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过串口通讯
        /// </summary>
        public Kambic_Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }



        public Kambic_Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public Kambic_Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {

            // Kambic 产品 只支持串口通讯
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            base.Name = "Kambic_Base";
            base.Policy.RequestTimeOut = 2000;
            RetryCount = 3;

            // The settings object is changed in place and then handed back through
            // SetCommSettings.
            CommInstance.Settings.Encoding = ASCIIEncoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);

            Policy.RequestTimeOut = 2000;
            Policy.TryCount = 3;
        }

        #endregion


        #region 成员

        private String _Version;
        /// <summary>
        /// Starts at 0 but ConstructDefaultInfo sets it to 3; even at 0, OnExecute still makes one
        /// attempt because the limit is checked after the first try.
        /// </summary>
        private int _retryCount = 0;

        public virtual string Version
        {
            get { return _Version; }
            set { _Version = value; }

        }



        /// <summary>
        /// Read by OnExecute as the maximum number of send-and-parse attempts; any value of 1 or
        /// less gives a single attempt.
        /// </summary>
        public override int RetryCount
        {
            get { return _retryCount; }
            set { _retryCount = value; }
        }

        private iPolicy _policy = new iPolicy();

        public iPolicy Policy
        {
            get { return _policy; }
            set { _policy = value; }
        }
        #endregion


        #region 方法

        /// <summary>
        /// The boolean result is discarded; the useful output is SN and Version, which
        /// AnalyseIdResultValue writes while parsing the "ID?" reply.
        /// </summary>
        public override void Initialize()
        {
            AnalyseReturnValueHandler_Byte<bool> handler = AnalyseIdResultValue;

            this.OnExecute<bool>(handler, "ID?");
        }

        /// <summary>
        /// SN is set by AnalyseIdResultValue, so this is true once a reply containing an ID marker
        /// and " FW " has been parsed.
        /// </summary>
        public override bool IsExist()
        {
            return !String.IsNullOrEmpty(this.SN);
        }


        public string GetVersion()
        {
            return Version;
        }


        public override string GetSN()
        {
            return SN;
        }

        /// <summary>
        /// 启动控制
        /// </summary>
        public iResponse StartControl()
        {
            iResult result = this.Execute(new iTextCommand("START"), this.Policy);

            List<iResult> list = new List<iResult> { result };

            return new iResponse(list);
        }

        /// <summary>
        /// 待机指令
        /// </summary>
        public iResponse Standby()
        {
            iResult result = this.Execute(new iTextCommand("STOP"), this.Policy);

            List<iResult> list = new List<iResult>() { result };

            return new iResponse(list);
        }

        /// <summary>
        /// 获取表面温度
        /// </summary>
        public iResponse<Temperature> GetCurrentTemperature()
        {
            // Finds "T=" and reads the first token after it: "T= 36.8\r\n" skips the leading
            // space, stops at '\r' and yields 36.8 °C. A non-empty reply without "T=" is still
            // accepted with Temperature.Empty; a token that fails to parse returns false, so
            // OnExecute sends again.
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;

                if (returnValue.Length == 0) return false;

                string data = ASCIIEncoding.GetEncoding(0).GetString(returnValue);

                try
                {
                    int index = data.IndexOf("T=");

                    if (index != -1)
                    {
                        index += 2;

                        string str = GetValueString(data, index);

                        result = new Temperature(Double.Parse(str, CultureInfo.InvariantCulture), TemperatureUnit.C);
                    }

                    return true;
                }
                catch
                {
                    // ignored
                    return false;
                }
            };
                    


            return this.OnExecute<Temperature>(handler, "TXD");


        }

        /// <summary>
        /// 设置目标温度
        /// </summary>
        public iResponse SetTargetTemperature(Temperature targetT)
        {
            
            // Converted to Celsius first, so the device always receives a Celsius value whatever
            // unit the caller used.
            double value = targetT.ToUnit(TemperatureUnit.C).Value;
            // The value is formatted with the invariant culture, so 37.5 is always sent as
            // "SETTEMP=37.5".
            string cmd = string.Format("SETTEMP={0}", value.ToString(CultureInfo.InvariantCulture));


            iResult data = this.Execute(new iTextCommand(cmd), this.Policy);

            List<iResult> list = new List<iResult>();
            list.Add(data);
            // A reply containing "ERROR" becomes Fault2005; there is no resend here, unlike the
            // query methods.
            if (Encoding.GetEncoding(0).GetString(data.Data).Contains("ERROR"))
            {
                return new iResponse(list, iErrorCode.Fault2005);
            }
            else
            {
                return new iResponse(list);                
            }
        }

        /// <summary>
        /// 获取目标温度
        /// </summary>
        public iResponse<Temperature> GetTargetTemperautre()
        {

            // The marker "SETTEMP= " is 9 characters, so everything after it is parsed: "SETTEMP=
            // 37.5\r\n" gives "37.5\r\n", and Double.Parse's default style tolerates the trailing
            // CR/LF, giving 37.5 °C.
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;

                if (returnValue.Length == 0) return false;

                string data = ASCIIEncoding.GetEncoding(0).GetString(returnValue);

                int startIndex = data.IndexOf("SETTEMP= ") + 9;

                try
                {
                    string str = data.Substring(startIndex, data.Length - startIndex);

                    result = new Temperature(Double.Parse(str, CultureInfo.InvariantCulture), TemperatureUnit.C);
                }
                catch
                {
                    // ignored
                    return false;
                }

                return true;
            };



            return this.OnExecute<Temperature>(handler, "SETTEMP?");

        }

        #endregion


        #region 内部成员

        /// <summary>
        /// 执行
        /// </summary>
        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, string cmd)
        {
            // ExecuteLock serializes commands, and the 500 ms pauses happen inside it, so other
            // callers wait for the whole retry loop. Each attempt's raw result is added to the
            // list, so the response carries every reply. With RetryCount 3, a reply that never
            // parses is sent three times with two pauses between, then the loop returns the last
            // error.
            lock (ExecuteLock)
            {
                List<iResult> list = new List<iResult>();
                iErrorCode finalError = new iErrorCode();

                int executeCounter = 0;

                while (true)
                {
                    // Execute is called without this.Policy here, unlike the action methods.
                    iResult data = this.Execute(new iTextCommand(cmd));
                    list.Add(data);

                    T result;

                    if (analyseReturnValue(data.Data, out result))
                        return new iResponse<T>(list, result);


                    // Only the last failed reply is kept in the error text; earlier ones remain in
                    // the list.
                    finalError = new iErrorCode("1", "analyseReturnValue方法解析错误,返回值：" + Encoding.ASCII.GetString(data.Data, 0, data.Data.Length));

                    executeCounter++;

                    if (executeCounter >= RetryCount)
                        break;
                    else
                        System.Threading.Thread.Sleep(500);
                }

                return new iResponse<T>(list, finalError);
            }
        }


        /// <summary>
        /// Skips leading spaces, then copies characters until a space after the value, a CR or LF,
        /// or the end: "  12.3 C" gives "12.3". Returns an empty string if nothing but spaces
        /// follows.
        /// </summary>
        private static string GetValueString(string data, int startIndex)
        {
            StringBuilder valueStr = new StringBuilder();
            bool isReacedDataSegment = false;

            for (int index = startIndex; index < data.Length; index++)
            {
                if (data[index] == '\r' || data[index] == '\n')
                {
                    break;
                }
                else if (data[index] == ' ')
                {
                    if (isReacedDataSegment == true)
                        break;
                }
                else
                {
                    isReacedDataSegment = true;
                    valueStr.Append(data[index]);
                }
            }
            return valueStr.ToString();
        }


        /// <summary>
        /// Accepts "ID=" or "ID:" before the serial. For "ID=A123 FW 2.1 X", SN becomes "A123" and
        /// Version becomes "2.1" (text after " FW " up to the next space). Any non-empty reply
        /// returns true even if neither marker is found, leaving SN and Version unchanged or unset;
        /// only an exception, such as " FW " appearing before the ID marker and making Substring
        /// throw, returns false and causes a resend.
        /// </summary>
        private bool AnalyseIdResultValue(Byte[] returnValue, out bool result)
        {

            result = false;

            try
            {
                if (returnValue.Length == 0) return false;

                string data = ASCIIEncoding.GetEncoding(0).GetString(returnValue);

                int startIndex = data.IndexOf("ID=");

                if (startIndex == -1)
                    startIndex = data.IndexOf("ID:");

                int endIndex = data.IndexOf(" FW ");

                if (startIndex != -1 && endIndex != -1)
                {
                    // Moves past the three-character marker so SN starts at the serial itself.
                    startIndex += 3;

                    SN = data.Substring(startIndex, endIndex - startIndex);
                }

                if (endIndex != -1)
                {
                    StringBuilder valueStr = new StringBuilder();

                    for (int index = endIndex + 4; index < data.Length; index++)
                    {
                        char ch = data[index];
                        if (ch != ' ')
                        {
                            valueStr.Append(ch);
                        }
                        else
                        {
                            break;
                        }
                    }
                    Version = valueStr.ToString();

                }

                result = true;
                return true;
            }
            catch
            {
                return false;
                // ignored
            }

        }
        #endregion
    }
}
