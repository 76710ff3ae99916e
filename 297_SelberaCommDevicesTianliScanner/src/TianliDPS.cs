/*
 * Reads pressures on 16 channels and the state of a valve by building short command strings and
 * handing each to OnExecute, together with a lambda that parses the first reply line. Every parser
 * first strips control and surrogate characters through FilterPrintableCharacters. It then either
 * checks for an acknowledgement of "A" or converts the text to a number, a hex version or a valve
 * state. Pressure reads depend on a scale factor fetched with GetEUTransferScaler and cached in
 * _EUTransferScaler, and raw readings are divided by it to give psi. Single-channel reads address
 * a channel through a 16-bit mask from GetChannelHexValue, and all-channel reads require exactly
 * 16 values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;

using SCPIBaseDevice = Selbera.Comm.Devices.SCPIBaseDevice;

using Selbera.Domain;
using Selbera.Domain.Mechanics;

using System.IO.Ports;
using System.Text.RegularExpressions;

namespace Selbera.Comm.Devices.TianliScanner
{
    /// <summary>
    /// 气压控制器
    /// </summary>
    public class TianliDPS : SCPIBaseDevice
    {

        /// <summary>
        /// Divisor from raw reading to psi; NaN means it has not been read yet. The first pressure
        /// read that fetches it successfully fills it, and it is reused for the object's lifetime;
        /// a failed fetch leaves NaN, so the next read tries again.
        /// </summary>
        double _EUTransferScaler = Double.NaN;

        #region 构造函数
        /// <summary>
        /// 通过SCPI/TCP进行通讯的构造函数
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">是否面向连接</param>
        public TianliDPS(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends here, so the defaults below are applied after the base
            // constructor has run and override what it set for name, SN and Tag.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 通过SCPI/TCP进行通讯的构造函数
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        public TianliDPS(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过VISA串口进行通讯的构造函数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">奇偶验证</param>
        public TianliDPS(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过VISA串口进行通讯的构造函数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public TianliDPS(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // The settings passed here match the defaults ConstructDefaultInfo sets: 9600 baud, 8
            // data bits, one stop bit, no parity.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过通讯参数进行通讯
        /// </summary>
        /// <param name="settings">通讯设置</param>
        public TianliDPS(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过自定义通讯客户端进行通讯
        /// </summary>
        /// <param name="commInstance">通讯客户端</param>
        public TianliDPS(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造默认设置
        /// </summary>
        private void ConstructDefaultInfo()
        {
            //默认通讯方式为串口
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));

            //默认仪器名称
            Name = "DPS_16P2";
            //计算器默认的序列号为空字符串
            SN = string.Empty;
            //默认Tag是一个Object对象
            Tag = new object();

            // The postfix is a NUL character; replies have control characters, NUL among them,
            // stripped by FilterPrintableCharacters before they are parsed.
            CmdPostfixs = new Char[] { '\0' };

            this.Policy = new iPolicy(1000, 500, 3);
        }
        #endregion

        #region 基本控制命令


        /// <summary>
        /// 上电复位
        /// </summary>
        /// <returns>包含设备返回状态的校准结果码</returns>
        public iResponse PowerOnClear()
        {
            //OP命令集
            string opCmd = "A";

            //原型：AnalyseReturnValueHandler(string[] result)
            AnalyseReturnValueHandler analyseRetHandler = returnValue =>
            {
                // Only the first reply line is examined, and an empty reply fails before any
                // filtering.
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0])) return false;
                //可以直接返回true，只要返回值ok就行
                string txt = FilterPrintableCharacters(returnValue[0]);
                // Success requires the filtered, trimmed reply to be exactly "A"; any other text,
                // including a lowercase "a", is a failure.
                if (!string.IsNullOrEmpty(txt) && txt.Trim() == "A")
                {
                    return true;
                }
                return false;
            };

            return this.OnExecute(analyseRetHandler, opCmd);
        }

      

        /// <summary>
        /// 获取固件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            string opCmd = "q01";
            //原型:bool AnalyseReturnValueHandler(string[] returnValue, out T result)
            AnalyseReturnValueHandler<string> analyseRetHandler = (string[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0])) return false;
                string txt = FilterPrintableCharacters(returnValue[0]);
                // The reply must be bare hex digits, with no prefix or spaces, for the parse
                // below.
                if (!string.IsNullOrEmpty(txt) && IsHexadecimal(txt))
                {
                    int value = Convert.ToInt32(txt, 16);
                    // The hex value is read as hundredths: a reply of "1F4" gives 500, reported as
                    // "5", and "0190" gives 400, reported as "4". The string uses the current
                    // culture's decimal separator.
                    result = (value / 100.0).ToString();
                    return true;
                }
                return false;
            };

            return this.OnExecute<string>(analyseRetHandler, opCmd);
        }

        /// <summary>
        /// 获取推标阀压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPushCalValvePressureRange()
        {
            // Returns a fixed 75 to 95 psi range with an empty result list; no command is sent to
            // the device.
            return new iResponse<PressureRange>(new List<iResult>(), new PressureRange(75, 95, PressureUnit.psi));
        }

        /// <summary>
        /// 获取所有通道压力
        /// </summary>
        /// <returns></returns>
        public iResponse<List<Pressure>> GetAllChannelPressure()
        {
            // Fetches the scale factor only on the first call, or again after an earlier fetch
            // failed.
            if (double.IsNaN(_EUTransferScaler))
            {
                iResponse<double> result = GetEUTransferScaler();
                // On failure this returns Fault2001 without sending the read command, and the
                // cache stays NaN.
                if (!result.IsCorrect)
                    return new iResponse<List<Pressure>>(new List<iResult>(), iErrorCode.Fault2001);
                _EUTransferScaler = result.Result;
            }

            // Copied into a local so the parser lambda divides by the value in effect when the
            // command was issued.
            double scaler = _EUTransferScaler;

            // The mask "ffff" has all 16 bits set, in the same form GetChannelHexValue builds for
            // one channel.
            string opCmd = "rffff0";
            //原型:bool AnalyseReturnValueHandler(string[] returnValue, out T result)
            AnalyseReturnValueHandler<List<Pressure>> analyseRetHandler = (string[] returnValue, out List<Pressure> result) =>
            {
                result = new List<Pressure>();
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0])) return false;
                string txt = FilterPrintableCharacters(returnValue[0]);
                // Tokens from splitting on single spaces that the parser rejects are dropped, so
                // the count check applies only to numbers that parsed.
                List<double> values = ExtractDoubles(txt.Split(' '));
                // Any count other than 16 fails the whole read, and no partial list is returned.
                if (values != null && values.Count == 16)
                {
                    foreach (var value in values)
                    {
                        // Example: a raw value of 14500 with a scaler of 1000 gives 14.5 psi.
                        result.Add(new Pressure(value / scaler, PressureUnit.psi));
                    }
                    // Reversing puts the last value in the reply at index 0.
                    result.Reverse();
                    return true;
                }
                return false;
            };

            return this.OnExecute<List<Pressure>>(analyseRetHandler, opCmd);
        }

        /// <summary>
        /// 获取指定通道压力
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <returns></returns>
        public iResponse<Pressure> GetChannelPressure(int channelNumber)
        {
            if (double.IsNaN(_EUTransferScaler))
            {
                iResponse<double> result = GetEUTransferScaler();
                if (!result.IsCorrect)
                    return new iResponse<Pressure>(new List<iResult>(), iErrorCode.Fault2001);
                _EUTransferScaler = result.Result;
            }
            double scaler = _EUTransferScaler;

            // Throws ArgumentOutOfRangeException for channels outside 1 to 16 before anything is
            // sent.
            string value = GetChannelHexValue(channelNumber);
            // Channel 3 gives the mask "0004" and the command "r00040".
            string opCmd = "r" + value + "0";

            //原型:bool AnalyseReturnValueHandler(string[] returnValue, out T result)
            AnalyseReturnValueHandler<Pressure> analyseRetHandler = (string[] returnValue, out Pressure result) =>
            {
                result = Pressure.Empty;
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0])) return false;
                string txt = FilterPrintableCharacters(returnValue[0]);
                double dvalue = Double.NaN;
                // The whole trimmed reply must parse as one number, so a reply holding several
                // values fails.
                if (iAnalyzer.ICStringToDouble(txt.Trim(), out dvalue))
                {
                    result = new Pressure(dvalue / scaler, PressureUnit.psi);
                    return true;
                }
                return false;
            };

            return this.OnExecute<Pressure>(analyseRetHandler, opCmd);
        }

        /// <summary>
        /// 设置推标阀状态（运行或校准）
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetCalValveState(CalValveState state)
        {
            // Starts as the Run command, so any state without its own case, Purge included, sends
            // the Run command.
            string opCmd = "w0C00";
            switch (state)
            {
                case CalValveState.Run:
                    opCmd = "w0C00";
                    break;
                case CalValveState.Cal:
                    opCmd = "w0C01";
                    break;
            }
            //原型：AnalyseReturnValueHandler(string[] result)
            AnalyseReturnValueHandler analyseRetHandler = returnValue =>
            {
                // Same acknowledgement check as PowerOnClear: the filtered, trimmed reply must be
                // exactly "A".
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0])) return false;
                //可以直接返回true，只要返回值ok就行
                string txt = FilterPrintableCharacters(returnValue[0]);
                if (!string.IsNullOrEmpty(txt) && txt.Trim() == "A")
                {
                    return true;
                }
                return false;
            };

            return this.OnExecute(analyseRetHandler, opCmd);
        }

        /// <summary>
        /// 获取推标阀状态（运行或校准）
        /// </summary>
        /// <returns></returns>
        public iResponse<CalValveState> GetCalValveState()
        {
            string opCmd = "q0B";
            //原型:bool AnalyseReturnValueHandler(string[] returnValue, out T result)
            AnalyseReturnValueHandler<CalValveState> analyseRetHandler = (string[] returnValue, out CalValveState result) =>
            {
                result = CalValveState.Run;
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0])) return false;
                string txt = FilterPrintableCharacters(returnValue[0]).Trim();
                // Only a reply of exactly "1" maps to Cal. Every other non-empty reply, unexpected
                // text included, reads as Run and still counts as success.
                if (txt.Equals("1"))
                {
                    result = CalValveState.Cal;
                    return true;
                }
                else
                {
                    result = CalValveState.Run;
                    return true;
                }
            };

            return this.OnExecute<CalValveState>(analyseRetHandler, opCmd);
        }

        /// <summary>
        /// 获取逻辑单位的比例因子
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetEUTransferScaler()
        {
            string opCmd = "u01101-01";
            //原型:bool AnalyseReturnValueHandler(string[] returnValue, out T result)
            AnalyseReturnValueHandler<double> analyseRetHandler = (string[] returnValue, out double result) =>
            {
                result = Double.NaN;
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0])) return false;
                string txt = FilterPrintableCharacters(returnValue[0]);
                // The parse writes straight into result; if it fails, the method reports failure,
                // and the pressure reads then leave their cache at NaN.
                if (iAnalyzer.ICStringToDouble(txt.Trim(), out result))
                {
                    return true;
                }
                return false;
            };

            return this.OnExecute<double>(analyseRetHandler, opCmd);
        }
        #endregion

        #region SCPI仪器基本操作接口, 设备接口

        /// <summary>
        /// 判断仪器是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // Presence is probed by sending the same command as PowerOnClear, so each check also
            // issues that command. The result is true only when the reply is the "A"
            // acknowledgement.
            iResponse response = PowerOnClear();
            return response.IsCorrect;
        }


        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            //扫描器没有提供直接获取序列号的命令
            return base.GetSN();
        }


        #endregion


        #region 私有方法

        /// <summary>
        /// 过滤字符串中的控制字符和代理字符
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string FilterPrintableCharacters(string input)
        {
            string output;

            try
            {
                // Removes control characters, which include NUL, CR and LF, and every surrogate
                // code unit, so characters outside the Basic Multilingual Plane are dropped as
                // well.
                char[] charArray = input.Where(c => !Char.IsControl(c) && !Char.IsSurrogate(c)).ToArray();
                output = new string(charArray);
            }
            catch
            {
                // If filtering throws, as Where does for a null input, the input is returned
                // unchanged.
                output = input;
            }

            return output;
        }

        /// <summary>
        /// Builds a four-digit uppercase hex mask with only the channel's bit set: channel 1 gives
        /// "0001" and channel 16 gives "8000".
        /// </summary>
        private string GetChannelHexValue(int channel)
        {
            if (channel < 1 || channel > 16)
            {
                throw new ArgumentOutOfRangeException("channel", "通道号必须在 1 到 16 之间");
            }

            // 将1左移 (channel - 1) 位以得到通道在16位中的对应位
            int result = 1 << (channel - 1);

            // 转换为十六进制字符串并返回
            string hexValue = result.ToString("X4");

            return hexValue;
        }

        /// <summary>
        /// Needs at least one character; a leading "0x", spaces or a sign make it return false.
        /// </summary>
        private bool IsHexadecimal(string input)
        {
            // 定义正则表达式，用于匹配十六进制字符串
            string pattern = @"^[0-9a-fA-F]+$";

            // 使用正则表达式匹配输入字符串
            return Regex.IsMatch(input, pattern);
        }


        /// <summary>
        /// Keeps tokens in their order and skips those the parser rejects, so the result can be
        /// shorter than the input.
        /// </summary>
        private List<double> ExtractDoubles(string[] input)
        {
            return input.Select(s => iAnalyzer.ICStringToDouble(s, out double result) ? new double?(result) : null).Where(d => d.HasValue).Select(d => d.Value).ToList();
        }

        #endregion


    }
}
