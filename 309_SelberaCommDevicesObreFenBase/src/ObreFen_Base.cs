/*
 * Drives a temperature controller over a serial link using short text commands, where every reply
 * must end in a carriage return and is then checked by a small parser delegate. Each constructor
 * calls ConstructDefaultInfo, which sets default serial settings, Latin-1 encoding, a 2000 ms
 * timeout and three tries. Queries go through OnExecute, which holds ExecuteLock and retries until
 * a reply is well formed and accepted, up to RetryCount attempts. Setting a target temperature is
 * a chained exchange: "z", then "T", then five encoded bytes each acknowledged with "!\r", then a
 * closing "y".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;

using Selbera.Comm.Commander;

using Selbera.Comm.Common;
using Selbera.Comm.Core;

using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.ObreFen.Base
{
    public class ObreFen_Base : BaseDevice
    {        
        public ObreFen_Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// The 19200-baud settings here go to the base constructor, while ConstructDefaultInfo
        /// afterwards registers separate 2400-baud default settings.
        /// </summary>
        public ObreFen_Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 19200, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public ObreFen_Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public ObreFen_Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None));            
            Name = "ObreFen_Base";

            base.Policy.RequestTimeOut = 2000;
            RetryCount = 3;
            
            // Latin-1 is set on the settings object and then reapplied, so the client actually uses
            // it for text commands. It matches ASCII for text and carries raw bytes up to 0xFF.
            CommInstance.Settings.Encoding = Encoding.GetEncoding(28591);
            // Reapplying the settings object is what makes the client pick up the new encoding.
            CommInstance.SetCommSettings(CommInstance.Settings); 
            // This class's Policy is the one passed to StartControl and to the closing "y" of
            // SetTargetTemperature.
            Policy.RequestTimeOut = 2000;
            Policy.TryCount = 3;
        }

        private string _Version;
        public virtual string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        
        /// <summary>
        /// OnExecute checks the count only after an attempt, so a value of 0 still gives one
        /// attempt (tryCount 1 &gt;= 0 stops the loop).
        /// </summary>
        private int _retryCount = 0;
        public override int RetryCount
        {
            get { return _retryCount; }
            set { _retryCount = value; }
        }

        private iPolicy _policy = new iPolicy();//默认设置
        public iPolicy Policy
        {
            get { return _policy; }
            set { _policy = value; }
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// The device counts as present only when the reply to "y" is exactly "!\r". Any other
        /// non-empty reply parses but yields false.
        /// </summary>
        public override bool IsExist()
        {
            string cmd = "y";
            var response = OnExecute<bool>(
                (byte[] returnValue, out bool result) => ReturnValueToCommand(returnValue, "!\r", out result)
                , cmd);
            return response.Result;
        }

        /// <summary>
        /// No device query is made here; the property is set to a fixed value and returned.
        /// </summary>
        public string GetVersion()
        {            
            Version="a";
            return Version;
        }

        public override string GetSN()
        {
            return GetVersion();
        }
        
        #region 起始、待机命令

        public iResponse StartControl()
        {
            // Sends one empty text command under this.Policy and wraps its result.
            List<iResult> responseResult = new List<iResult>();

            //取消待机
            responseResult.Add(new iResult(CommInstance, new iTextCommand(""), this.Policy));
            return new iResponse(responseResult);
        }

        public iResponse Standby()
        {           
            return SetTargetTemperature(new Temperature(0, Unit.Parse("℃")));
        }

        #endregion

        #region 控制器参数相关指令

        public iResponse<Temperature> GetCurrentTemperature()
        {
            // "R" returns a six-byte frame decoded by ReturnValueToTemperature.
            return OnExecute(
                 (byte[] returnValue, out Temperature result) => ReturnValueToTemperature(returnValue, out result),
                 "R");
        }

        public iResponse SetTargetTemperature(Temperature targetT)
        {
            List<iResult> responseResult = new List<iResult>();
            //负数模出问题按 0℃处理           
            double temp = targetT.ToUnit(TemperatureUnit.C).Value;
            // Negative targets are clamped to 0 °C.
            if (temp < 0)
                temp = 0;

            string s_targetT = temp.ToString("F2");

            byte[] bSteps = new byte[1];

            // Worked example for 25.5 °C: "25.50" becomes 2550, padded to "00000000025501" and cut
            // to the last ten characters, "0000025501". The loop then reads the pairs as hex,
            // sending 0, 0, 0x02, 0x55, 0x01, so each byte carries two decimal digits in its
            // nibbles.
            s_targetT = (double.Parse(s_targetT) * 100).ToString();
            // Drops any fractional part the multiplication leaves in the text.
            s_targetT = s_targetT.Split('.')[0];
            s_targetT = s_targetT.Replace(".", "");
            s_targetT = "000000000" + s_targetT + "1";
            s_targetT = s_targetT.Substring(s_targetT.Length - 10, 10);
            // "z" and then "T" must each be acknowledged with "!\r" before any digit bytes are
            // sent. The 300 ms pauses separate the steps.
            var response = OnExecute<bool>((byte[] returnValue, out bool result) => ReturnValueToCommand(returnValue, "!\r", out result),"z");
            if (response.Result)
            {
                Thread.Sleep(300);                
                if (OnExecute<bool>((byte[] returnValue, out bool result) => ReturnValueToCommand(returnValue, "!\r", out result),"T").Result)
                {
                    Thread.Sleep(300);
                    for (int i = 0; i <= s_targetT.Length - 1; i = i + 2)
                    {
                        string s = s_targetT.Substring(i, 2);
                        s = Hex_Int(s).ToString();
                        bSteps[0] = byte.Parse(s);
                        // Code page 28591 maps the byte to one character of equal value, so the
                        // client sends it as that raw byte.
                        string sp3 = Encoding.GetEncoding(28591).GetString(bSteps);
                        // An unacknowledged byte stops the sequence with Fault2005, although
                        // earlier bytes have already been sent.
                        if (!OnExecute<bool>((byte[] returnValue, out bool result) => ReturnValueToCommand(returnValue, "!\r", out result), sp3).Result)
                            return new iResponse(responseResult, iErrorCode.Fault2005);
                        Thread.Sleep(300);                        
                    }
                    // The closing "y" goes out directly and its result is not checked. The
                    // returned response holds no results.
                    iResult responseResult1 = Execute(new iTextCommand("y"), this.Policy);

                    return new iResponse(responseResult);
                }
            }
            return new iResponse(responseResult, iErrorCode.Fault2005);    
        }

        public iResponse<Unit> GetTemperatureUnit()
        {
            List<iResult> responseResult = new List<iResult>();
            // Always reports Celsius without asking the device.
            return new iResponse<Unit>(responseResult, TemperatureUnit.C);
        }
        #endregion

        #region Private
        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, string cmd)
        {
            lock (ExecuteLock)
            {
                List<iResult> responseResult = new List<iResult>();
                iErrorCode iErrorCode = new iErrorCode();
                int tryCount = 0;
                while (true)
                {
                    // Each attempt's result is kept, so the response lists every try, including
                    // the failed ones.
                    iResult result = Execute(new iTextCommand(cmd));
                    responseResult.Add(result);
                    //判断结果字符串最后一位是否正确，不正确则重试
                    if (result.Data.LastOrDefault<byte>() == Encoding.ASCII.GetBytes("\r").FirstOrDefault<byte>())
                    {
                        T outObj;
                        if (analyseReturnValue(result.Data, out outObj))
                            return new iResponse<T>(responseResult, outObj);
                        else
                            iErrorCode = new iErrorCode("1", "analyseReturnValue方法解析错误,返回值：" + Encoding.ASCII.GetString(result.Data, 0, result.Data.Length));
                    }
                    else
                    {
                        iErrorCode = new iErrorCode("1", "返回报文格式错误");
                    }
                    // Between failed attempts the loop waits 500 ms. When tries run out, the last
                    // error is returned with all results.
                    tryCount++;
                    if (tryCount >= RetryCount)
                        break;
                    else
                        Thread.Sleep(500);
                }

                return new iResponse<T>(responseResult, iErrorCode);
            }
        }

        private bool ReturnValueToTemperature(byte[] returnValue, out Temperature result)
        {
            result = Temperature.Empty;
            if (returnValue.Length < 6)
                return false;

            string replyText = Encoding.GetEncoding(0).GetString(returnValue);//返回例子：!.0068.

            // Expected frame: '!' (33), CR, a sign byte, two magnitude bytes with the high byte
            // first, then CR at index 5.
            if ((returnValue[0] != 33) || (returnValue[1] != 13) || (returnValue[5] != 13))//格式验证
            {
                return false;
            }

            // The magnitude bytes are swapped for BitConverter. On a little-endian machine, bytes
            // 3 and 4 of 0x00 and 0x44 give 68, which is 0.68 °C.
            byte[] bytNumber = new byte[]{returnValue[4],returnValue[3]};
            int int16Number = BitConverter.ToInt16(bytNumber, 0);
            // Any non-zero sign byte makes the value negative.
            if (returnValue[2] != 0)
                int16Number =  0 - Math.Abs(int16Number);

            double temperature = Convert.ToDouble(int16Number) / 100;  
            result = new Temperature(temperature, TemperatureUnit.C);

            return true;
        }

        private static bool ReturnValueToCommand(byte[] returnValue, string command, out bool result)
        {
            result = false;

            if (returnValue.Length == 0)
                return false;

            string returnV = Encoding.GetEncoding(0).GetString(returnValue);
            // Any non-empty reply counts as parsed. The out value tells whether it matched the
            // expected text, so callers must check Result as well as success.
            result = returnV == command;

            return true;
        }

       /// <summary>
       /// 十六进制转10进制
       /// </summary>
        public int Hex_Int(string gValue)
        {
            // Text that does not parse as hex leaves 0 as the result, because the exception is
            // caught.
            int int16Number = 0;
            try
            {
                int16Number = int.Parse(gValue, System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
            }
            return int16Number;

        }
        #endregion
    }
}
