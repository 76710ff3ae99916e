using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using System.Net;
using System.IO.Ports;
using Selbera.Domain.Mechanics;
using System.Text.RegularExpressions;

namespace Selbera.Comm.Devices.ScannerLibraries
{
    #region CalValveState
    public enum CalValveState
    {
        Unknow = -1,
        Run = 1,
        Cal = 2,
        Purge = 3,
    }
    #endregion

    #region ZENVEREL_SMP_SCANNER_B
    public class ZENVEREL_SMP_SCANNER_B : SCPIBaseDevice
    {
        #region Fields
        /// <summary>
        /// NaN means the conversion factor has not been read yet. The first pressure read fills it
        /// and later reads reuse it, so a device change made outside this class is not seen until a
        /// new instance is created.
        /// </summary>
        private double _EUTransferScaler = Double.NaN;
        #endregion

        #region 私有辅助方法
        /// <summary>
        /// 构造默认属性
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Serial defaults are 9600 baud, 8 data bits, one stop bit and no parity, the same
            // values the serial-port-name constructor passes to the base.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            base.Name = "ZENVEREL_SMP_SCANNER_B";
            base.SN = String.Empty;
            base.Tag = new object();
            // No postfix characters are appended to commands by default.
            base.CmdPostfixs = new char[0];
            // Default retry/timing policy for every command. The EEPROM save commands pass their
            // own policy that differs only in the last argument.
            base.Policy = new iPolicy(1000, 500, 3);
        }
        #endregion

        #region CTOR
        public ZENVEREL_SMP_SCANNER_B(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public ZENVEREL_SMP_SCANNER_B(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public ZENVEREL_SMP_SCANNER_B(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public ZENVEREL_SMP_SCANNER_B(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public ZENVEREL_SMP_SCANNER_B(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public ZENVEREL_SMP_SCANNER_B(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        #region Test_A_PowerOnClear
        /// <summary>
        /// Sends "A". Success requires the reply, after filtering and trimming, to be exactly "A".
        /// An empty reply or any other text counts as failure.
        /// </summary>
        public iResponse PowerOnClear()
        {

            string myCommand = "A";
            AnalyseReturnValueHandler a = new AnalyseReturnValueHandler((string[] returnValue) =>
            {
                // An empty reply array or empty first line fails before filtering is attempted.
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                if (string.IsNullOrEmpty(result) ||result.Trim() !="A")
                    return false;
                return true;
            }
            );
            return base.OnExecute(a, myCommand);
        }
        #endregion
       
        #region 查询模块的SW型式。
        /// <summary>
        /// q——查询SW型式
        /// 返回结果,存储在string数组中的元素，从最后一个元素往前读到的是 比较近的传感器信息。为了转换成更通用的C#的数据，需要对返回的每一个字符串元素
        /// 进行具体解析，并根据自己的业务确定是作为整个数组使用还是只使用数组中第一个元素。
        /// 
        /// VV-NNNN “q01 ” 查询软件版本号输入：q01 响应： E079-080 (46 43 31 39 30 20) FCOO 查询软件版本号（响应扫描器的16进制的ICString；软件版本号：0100）
        /// VV-NNNN “q01 ” 查询软件版本号输入：q01 响应： E081-082 (20 30 30353020 ) 005 查询软件版本号（响应扫描器的16进制的ICString；软件版本号：0001）
        /// VV-NNNN “q02 ” 查询传感器指令输入：q02 响应： E079-080 (20 32 43 41 32 30 20 ) 2CA2 查询完整的10通道的传感器型号代码
        /// VV-NNNN “q02 ” 查询传感器指令输入：q02 响应： E081-082 (20 30 30353020) 005 查询可测量的最后一个传感器代码后，会给最大号通道填充传感器型号，剩余通道报错输出为00 05 00 00 如下示例2，如果查询最后一个传感器代码为00 05，则SN4、SN6、SN7将会显示为错误。
        /// 如该功能只安装了1路，则返回值为空格+通道1型号，即\020
        /// 其他返回信息：
        /// \020 FEHLER NICHT ERLAUBT \020 FEHLER 当输入指令不再规定的指令列表中的错误信息。
        /// </summary>
        /// <returns>传感器软件版本号,查询失败则结果为空字符串。</returns>
        public iResponse<string> GetVersion()
        {

            // Sends "q01" and reads the reply as one hexadecimal number.
            string myCommand = "q01";
            AnalyseReturnValueHandler<string> a = (string[] returnValue, out string result) =>
            {
                result = String.Empty;

                if (returnValue.Length == 0 || String.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]).Trim();
                // Rejects anything that is not purely hex digits after filtering. Spaces inside
                // the reply therefore make the call fail.
                if (String.IsNullOrEmpty(tmp) || !IsHexadecimal(tmp))
                    return false;

                // Hex text is parsed as an Int32. More than eight hex digits, or a value above
                // 7FFFFFFF, throws OverflowException here instead of returning false.
                int rawValue = Convert.ToInt32(tmp, 16);

                // The raw value is divided by 100. For example, a reply of "0100" parses to 256
                // and is reported as "2.56".
                double finalValue = rawValue / 100.0;

                // Formatted with the current culture, so the decimal separator can be a comma.
                result = finalValue.ToString();

                return true;
            };
            return base.OnExecute<string>(a, myCommand);
        }
        #endregion

        #region 获取压力校准阀自动校准压力范围
        /// <summary>
        /// Returns a fixed 75–95 psi range with an empty result list. No command is sent to the
        /// device.
        /// </summary>
        public iResponse<PressureRange> GetPushCalValvePressureRange()
        {

            return new iResponse<PressureRange>(new List<iResult>(),
                new PressureRange(75,95,PressureUnit.psi));

        }
        #endregion
        #region 获取传感器所有通道的压力
        /// <summary>
        /// 返回压力的单位和output与扫描器50端口的一致，是：PSIA,但需要使用EUtransfer=1.00转换。
        /// rAA2 响应 rAA2 range of pressure value,bit weighted
        /// 注意，所有扫描器输出的压力单位，只能是扫描器的压力显示/设置菜单中的PSIA/PSIG,即需要先发送指令，
        /// 将扫描器的显示压力单位设置为psia或者psig和校准系数EUtransfer设置为1。
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        public iResponse<List<ChannelData<int>>> GetAllChannelPressure(List<int> channels)
        {
            // Sorts the caller's list in place. The caller sees the new order, and the ascending
            // order is what the replies are paired against below.
            channels.Sort();

            // First call only: the factor is forced to 1.0 and then read back. The result of the
            // write is not checked. Only a successful read-back lets the call continue; otherwise
            // it returns Fault2001 and the cache stays NaN, so the next call tries again.
            if (Double.IsNaN(_EUTransferScaler))
            {
                 SetEUTransferScaler();

                 iResponse<double> scaler = GetEUTransferScaler();
                 
                 if (!scaler.IsCorrect)
                     return new iResponse<List<ChannelData<int>>>(new List<iResult>(),
                            iErrorCode.Fault2001);

                 _EUTransferScaler = scaler.Result;
            }

            // Local copy so the reply handler uses the factor as it was when this call started.
            double scaler2 = _EUTransferScaler;

            string channelHex = String.Empty;
            // Any channel outside 1–16 fails the whole call with Fault4000 before anything is
            // sent.
            if (!GetChannelHexValue(channels, out channelHex))
                return new iResponse<List<ChannelData<int>>>(new List<iResult>(),
                    iErrorCode.Fault4000);

            // Bit-mask command. For example, channels {1, 3} give mask 0x0005 and the command
            // "r00050".
            string myCommand = "r" + channelHex + "0";
            
            AnalyseReturnValueHandler<List<ChannelData<int>>> a = (string[] returnValue, out List<ChannelData<int>> result) =>
            {
                result = new List<ChannelData<int>>();

                if (returnValue.Length == 0 || String.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]);
                // Tokens that do not parse are dropped, including empty tokens from repeated
                // spaces. A reply with a garbled value therefore has fewer numbers and fails the
                // count check.
                List<double> channelValues = ExtractDoubles(tmp.Split(' '));
                // The reply must hold exactly one value per requested entry in channels.
                if (channelValues == null || channelValues.Count != channels.Count)
                    return false;

                //按从小到大的通道编号从扫描器中读出压力，故需要最后对循序进行调整，调整为正序后，再进行计算。
                List<Pressure> pressureValues = channelValues
                                                .Select(channelVal => new Pressure(channelVal / scaler2, PressureUnit.psi))
                                                .Reverse().ToList();

                List<int> nums = new List<int>(channels);

                 // Pairs the sorted channel numbers with the reversed pressures. Zip stops at the
                 // shorter of the two lists.
                 result = nums.Zip(pressureValues, (channelNum, pressure) => new ChannelData<int>(channelNum, pressure)).ToList();
                 return true;
            };
            return base.OnExecute<List<ChannelData<int>>>(a, myCommand);
        }
        #endregion

        #region 获取传感器某个通道的压力
        /// <summary>
        /// 返回压力的单位和output与扫描器50端口的一致，是：PSIA,但需要使用EUtransfer=1.00转换。
        /// r0010 响应 r0010 range of pressure value,bit weighted
        /// 注意，所有扫描器输出的压力单位，只能是扫描器的压力显示/设置菜单中的PSIA/PSIG,即需要先发送指令，
        /// 将扫描器的显示压力单位设置为psia或者psig和校准系数EUtransfer设置为1。
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <returns></returns>
        public iResponse<Pressure> GetChannelPressure(int channelNumber)
        {
            // Same lazy factor setup as the multi-channel read. A failed read-back returns
            // Fault2001 and leaves the cache unset.
            if (Double.IsNaN(_EUTransferScaler))
            {
                SetEUTransferScaler();

                iResponse<double> scaler = GetEUTransferScaler();

                if (!scaler.IsCorrect)
                    return new iResponse<Pressure>(new List<iResult>(), 
                        iErrorCode.Fault2001);

                _EUTransferScaler = scaler.Result;
            }

            double scaler2 = _EUTransferScaler;


            string channelHex = String.Empty;
            // Only channels 1–16 are accepted. For example, channel 5 becomes mask "0010", so the
            // command is "r00100".
            if (!GetChannelHexValue(channelNumber, out channelHex))
                return new iResponse<Pressure>(new List<iResult>(),
                    iErrorCode.Fault4000);

            string myCommand = "r" + channelHex + "0";

            AnalyseReturnValueHandler<Pressure> a = (string[] returnValue, out Pressure result) =>
            {
                result = Pressure.Empty;

                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]);
                double channelVal = Double.NaN;
                // The whole filtered reply must parse as a single value. Extra tokens make the
                // call fail.
                if (!iAnalyzer.ICStringToDouble(tmp.Trim(), out channelVal))
                    return false;

                // The raw value is divided by the cached factor. With a factor of 1.0 the device
                // value is returned unchanged, in psi.
                result = new Pressure(channelVal/ scaler2, PressureUnit.psi);
                return true;

            };
            return base.OnExecute<Pressure>(a, myCommand);
        }
        #endregion

        #region 设置校准模块电气压力
        /// <summary>
        /// VV-NNNN “w1200 “设置校准模块电气压力设置状态为“Run”模式
        /// VV-NNNN “w0C00 ”设置校准模块电气压力设置状态为“Cal”模式
        /// VV-NNNN “w1201 “设置校准模块电气压力设置状态为“Purge”模式
        /// VV-NNNN “w1200 “响应 A 设置电路模式，“Run”模式
        /// VV-NNNN “w0C00 ”响应 A 设置电路模式，“Cal”模式
        /// VV-NNNN “w1201 “响应 A 设置电路模式，“Purge”模式
        /// 
        /// "q” 查询校准系数EUScaler
        /// </summary>
        /// <returns></returns>
        public iResponse SetCalValveState(CalValveState state)
        {
            // Used for Unknow and for any value not listed in the switch.
            string myCommand = "w1200";
            switch (state)
            {
                case CalValveState.Run:
                    myCommand = "w1200";
                    break;
                case CalValveState.Cal:
                    myCommand = "w0C00";
                    break;
                case CalValveState.Purge:
                    myCommand = "w1201";
                    break;
            }
            // The valve change counts as done only when the device answers "A".
            AnalyseReturnValueHandler a = new AnalyseReturnValueHandler((string[] returnValue) =>
            {
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                if (string.IsNullOrEmpty(result) || result.Trim() != "A")
                    return false;
                

                return true;
            }
            );
            return base.OnExecute(a, myCommand);
        }
        #endregion 

        #region 获取校准模块当前工作的状态模式
        /// <summary>
        /// VV-NNNN “q06 “表示Query命令（查询命令）。查询校准模块当前工作的状态模式。
        /// 
        /// VV-NNNN “q06 “响应 01 校准模块在“Run”模式
        /// VV-NNNN “q06 “响应 02 校准模块在“Cal”模式
        /// VV-NNNN “q06 “响应 03 校准模块在“Purge”模式 
        /// </summary>
        /// <returns></returns>
        public iResponse<CalValveState> GetCalValveState()
        {

            // Always returns Fault4000 without contacting the device.
            return new iResponse<CalValveState>(new List<iResult>(),
                iErrorCode.Fault4000);

        }
        #endregion

        #region 查询EUTransfer系数
        /// <summary>
        /// VV-NNNN “u01101” EUTransfer系数的Hex客户端请求格式：01”   10（扫描器1101C代表EUTransfer系数）。
        /// 扫描器返回的是EUTransfer系数的ICString格式，返回解释见ICString获取返回结果的解释方法本文件文档Page11-1中关于ICString和IEEEDouble的说明。
        /// VV-NNNN “x04D05” &54 35 仅当输入u01101，显示“pressure high”。如果出现这个返回结果说明您的扫描器处于高压格式 。
        /// VV-NNNN “x04D06” &54 36 仅当输入u01101，显示“pressure high”。如果出现这个返回结果说明您的扫描器处于低压格式。
        /// VV-NNNN “q10 ”响应 e075 04 05 80 Mod1 处于压力显示上限型号80模块
        /// VV-NNNN “q10 ”响应 e076 04 06 E0 Mod1 处于压力显示下限型号E0模块
        /// </summary>
        /// <returns>返回压力转换系数。</returns>
        public iResponse<double> GetEUTransferScaler()
        {

            // Reads the factor that the pressure reads divide by.
            string myCommand = "u01101";

            AnalyseReturnValueHandler<double> a = (string[] returnValue, out double result) =>
            {
                result = Double.NaN;

                if (returnValue.Length == 0 || String.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]);

                // On a parse failure the result stays NaN and the handler returns false.
                if (iAnalyzer.ICStringToDouble(tmp.Trim(), out result))
                    return true;

                return false;
            };
            return base.OnExecute<double>(a, myCommand);
        }
        #endregion

        #region 设置EUTransfer系数
        /// <summary>
        /// VV-NNNN “v01101 1.0” 设置EUTransfer系数为1.0
        /// VV-NNNN “v01101 1.0” &56 81 10 04 Hex(1.0)IEEEDouble 响应 A OK 设置压力转换系数为1.0。另外:
        /// VV-NNNN “v01101-1.0” 设置EUTransfer系数为-1.0
        /// VV-NNNN “v01101-1.0” & 56 81 10 04 Hex(-1.0)ICString 响应 A OK 设置压力转换系数为-1.0。另外: 
        /// </summary>
        /// <returns>返回设置结果。</returns>
        public iResponse SetEUTransferScaler()
        {

            // Always writes 1.0. No other value can be set through this method.
            string myCommand = "v01101 1.0";

            AnalyseReturnValueHandler a = new AnalyseReturnValueHandler((string[] returnValue) =>
            {
                if (returnValue.Length == 0 || String.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                // Success means only that the device replied "A". The factor is not read back
                // here.
                if (String.IsNullOrEmpty(result) || result.Trim() != "A")
                    return false;

                return true;
            }
            );
            return base.OnExecute(a, myCommand);
        }
        #endregion

        #region 私有辅助方法       

        /// <summary>
        /// 从字符串中过滤所有无用的字符,保证剩余的字符全部是可ANSI可见的字符
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string FilterPrintableCharacters(string input)
        {
            string result = null;
            try
            {
                // Removes control characters, surrogate halves and '?'. Trailing CR/LF and similar
                // bytes never reach the parsers.
                result = new string(input
                            .Where(c => !Char.IsControl(c) && !Char.IsSurrogate(c) && c != '?')
                            .ToArray());
            }
            catch
            {
                // On any exception, for example a null input, the input is returned unchanged. A
                // null therefore stays null and the callers' IsNullOrEmpty checks handle it.
                return input;
            }
            return result;
        }


        /// <summary>
        /// 通过上电清零指令检测设备是否存在。
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // The device counts as present only if the power-on clear command gets an "A" reply
            // within the policy's retries.
            iResponse x = PowerOnClear();
            return x.IsCorrect;
        }

        public override string GetSN()
        {
            return base.GetSN();
        }
        #endregion

        #region 传感器通道和Hex值转换的辅助方法
        public bool GetChannelHexValue(int channel, out string channelHex)
        {
            channelHex = String.Empty;

            // Valid channels are 1–16, one bit per channel.
            if (channel < 1 || channel > 16)
                return false;
   
            // One-hot mask. For example, channel 1 gives 0x0001 ("0001") and channel 16 gives
            // 0x8000 ("8000").
            int channelVal = 1 << (channel - 1);

            string tempChannelHex = channelVal.ToString("X4");

            channelHex = tempChannelHex;

            return true;
        }

        public bool GetChannelHexValue(List<int> channels, out string channelHex)
        {
            channelHex = String.Empty;

            // A null or empty list succeeds with an all-clear mask "0000" instead of failing.
            if (channels == null || channels.Count == 0)
            {
                channelHex = "0000";
                return true;
            }

            // Every entry is checked before the mask is built, so one bad channel rejects the
            // whole list.
            foreach (int channel in channels)
			{
			    if (channel < 1 || channel > 16)
                    return false;
			}
            ushort channelVal = 0;
            // Duplicates set the same bit once. For example, {1, 2, 2, 16} gives 0x8003 ("8003").
            // The highest shift is 15, so the ushort cast cannot overflow.
            foreach (int channel in channels.Distinct())
	        {
                int temp = channel - 1;
                channelVal |= (ushort)(1 << temp);
	        }

            string tempChannelHex = channelVal.ToString("X4");

            channelHex = tempChannelHex;

            return true;
        }

        /// <summary>
        /// Channel numbers 1–16 are written as two hex digits: 1 gives "01", 10 gives "0A" and 16
        /// gives "10". Channel 0 maps to "11".
        /// </summary>
        public bool GetChannelHexAA(int channelNum, out string channelHex)
        {
            channelHex = String.Empty;
            if (channelNum >= 1 && channelNum <= 16)
            {
                channelHex = channelNum.ToString("X2");
                return true;
            }
            else if (channelNum == 0)
            {
                channelHex = "11";
                return true;
            }
            return false;
        }

        private bool IsHexadecimal(string input)
        {   
            // Matches only a non-empty string made entirely of hex digits. An empty string does
            // not match.
            bool isHex = Regex.IsMatch(input, @"^[0-9a-fA-F]+$");
            return isHex;
        }

        private List<double> ExtractDoubles(string[] input)
        {
           // Values that fail to parse are skipped rather than failing the whole call. Callers
           // detect the loss by comparing counts.
           return input.Select(s =>
            {
                double result;
                if (!iAnalyzer.ICStringToDouble(s, out result))
                    return (double?)null;
                return (double?)result;
            }).Where(d => d.HasValue).Select(d=>d.Value).ToList();
                
        }
        #endregion

        #region 扫描器零点校准 B1 & 扫描器通道数校准 B2
        /// <summary>
        /// Zero calibration at full static pressure:
        /// 使扫描器输出所有零位值为0.000
        /// (|VV-NNNN “B1 0000 he” hex equivalents of physical pressure |为板载和D/A通道的二进制值，
        ///  实际上是X0016。用"Z0016 0"将会连零位值（X0016）)
        /// VV-NNNN “h0010” 20 68 30 30 31 30
        /// 
        /// VV-NNNN “h0002” 调节第二路使输出为0.000
        /// 
        /// VV-NNNN “h0110” 同时调节第一路和第二路使输出为0.000
        /// VV-NNNN “C030 “ 4.10.45 termination trim引擎
        /// Several commands together or each trim in its own command
        /// </summary>     
        public iResponse<List<double>> ZeroCal(List<int> channels, Pressure calPoint)
        {
            // Sorts the caller's list in place, so the reversed reply lines up with ascending
            // channels.
            channels.Sort();

            string channelHex = String.Empty;
            // Any channel outside 1–16 returns Fault4000 before the command is sent.
            if (!GetChannelHexValue(channels, out channelHex))
                return new iResponse<List<double>>(new List<iResult>(),
                    iErrorCode.Fault4000);

            /// 扫描器同时校准多个通道时，
            /// 也将扫描器接收到的压力值统一为PSIA，执行校准前会传入的压力统一为PSIA，执行完成后从扫描器读出的所有通道的校准系数统一换算为offset单位为PSIA，slope单位为1，midscale=0。
            Pressure newPressure = calPoint.ToUnit(PressureUnit.psi);

            // Only the channel mask is sent. For example, channels {1, 2} give "h0003".
            string myCommand = "h" + channelHex;

            AnalyseReturnValueHandler<List<double>> a = (string[] returnValue, out List<double> result) =>
            {
                result = new List<double>();

                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]);
                List<double> channelValues = ExtractDoubles(tmp.Split(' '));
                // Exactly one value per requested entry is required.
                if (channelValues == null || channelValues.Count != channels.Count)
                    return false;

                var temp = channelValues;
                // List.Reverse reverses in place, so the returned list is the same instance, now
                // ordered lowest channel first.
                temp.Reverse();
                result = temp;
                
                return true;
            };
            return base.OnExecute<List<double>>(a, myCommand);
        }
        #endregion

        #region 执行一次多通道同时满量程校准  Z
        /// <summary>
        /// Z4 0 Zero calibration of PSIA G4
        /// VV-NNNN “Z0010 0” 校准G1通道为PSIA。
        /// VV-NNNN “Z0101 0” 客户端请求格式：5A  Hex(calibration type“0”)Hex(channel“010”)ICString(point number“0”)Commandterminator
        /// VV-NNNN “Z0010 0” 校准G1和G4通道为PSIA。
        /// VV-NNNN “Z0101 0” 客户端请求格式：5A Hex(calibration type“1”)Hex(channel“0101”)ICString(point number“0”)Commandterminator
        /// 只对号码为44XXXX的扫描器有效。 
        /// (Z00XY "X"与"Y"是相等量，左移与右移个数相同。X与Y是相等数量，与扫描器通道数量有关。
        /// Len	Start	                    End 	        End hex	 Command     use of trim
        /// 2	MSB	                        LSB	            4.5.5	    C0xy	    everystep, overall calibration
        /// 2	Calibration type	        Pressure units	4.5.10	    C1xy	    Upper trim, low accuracy range
        /// 2	Pressure units	            Bit 4 of 2n	    4.5.15	    C2xy	    Lower trim, low accuracy range
        /// 2	MSB	                        LSB	            4.5.20	    C3xy	    ranges 25-60 psi, 20-100 psi 50-100 psia
        /// 2	Calibration type	        Pressure units	4.5.25	    C4xy	    ranges 75-150, 150-300, 300-500, and 300-750
        /// 2	Pressure units	            Bit 4 of 2n	    4.5.30	    C5xy	    ranges of 15-30, 30-60, 60-100 and 60-250
        /// 2	MSB	                        LSB	            4.5.35	    C6xy	    ranges 2, 5, 10, and 20 psi
        /// 2	MSB	                        LSB	            4.5.40	    C01xy	    Upper trim, ranges 25-60 psi, 20-100 psi, and 50-100 psia
        /// 2	MSB	                        LSB	            4.5.40.1	C11xy	    Upper trim, ranges 75-150, 150-300, 300-500, and 300-750
        /// 2	MSB	                        LSB	            4.5.40.2	C21xy	    Upper trim, ranges 15-30, 30-60, 60-100 and 60-250
        /// 2	MSB	                        LSB	            4.5.40.3	C31xy	    Upper trim, ranges 2, 5, 10, and 20 psi
        /// 2	Calibration type	        Pressure units	4.5.45	    C02xy	    Lower trim, ranges 25-60 psi, 20-100 psi, and 50-100 psia
        /// 2	Calibration type	        Pressure units	4.5.45.1	C12xy	    Lower trim, ranges 75-150, 150-300, 300-500, and 300-750
        /// 2	Calibration type	        Pressure units	4.5.45.2	C22xy	    Lower trim, ranges 15-30, 30-60, 60-100 and 60-250
        /// 2	Calibration type	        Pressure units	4.5.45.3	C32xy	    Lower trim, ranges 2, 5, 10, and 20 psi
        /// 2	MSB	                        LSB	            4.5.50	    C03xy	    Termination trim
        /// 2	Metric pressure units (2)	Bit 4 of 2n	    4.10.5	    C04xy	    PSIA/PSIG autodetect, G1-G4
        /// 2	Metric pressure units (2)	Bit 4 of 2n	    4.10.10	    C05xy	    PSIA/PSIG autodetect, control G1-C2
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.15	    C06xy	    PSIA/PSIG autodetect, control selected channel
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.20	    C08xy	    PSIA/PSIG autodetect, controlG1-G4
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.25	    C09xy	    PSIA/PSIG autodetect, control G1-C2
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.30	    C10xy	    PSIA/PSIG autodetect, control selected channel
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.35	    C24xy	    PSIA only, control G1-C4
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.40	    C25xy	    PSIA only control G1-C2
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.45	    C26xy	    PSIA only control selected channel
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.50	    C27xy	    PSIA/PSIG autodetect, no automatic trims
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.53.16	C31xy   	PSIA_RAW, G1-G4
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.53.17	C32xy	    PSIA_RAW, control G1-G2
        /// 2	Metric Pressure units (2)	Bit 4 of 2n	    4.10.53.18	C33xy	    PSIA_RAW, control selected channel
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="calPoint"></param>
        /// <returns>返回校准的值。单位为扫描器配置的压力单位。</returns>
        public iResponse<List<double>> FullSpanCal(List<int> channels, Pressure calPoint)
        {
            channels.Sort();

            string channelHex = String.Empty;
            if (!GetChannelHexValue(channels, out channelHex))
                return new iResponse<List<double>>(new List<iResult>(),
                    iErrorCode.Fault4000);

            /// 扫描器同时校准多个通道时，
            /// 也将扫描器接收到的压力值统一为PSIA，执行校准前会传入的压力统一为PSIA，执行完成后从扫描器读出的所有通道的校准系数统一换算为offset单位为PSIA，slope单位为1，midscale=0。
            Pressure newPressure = calPoint.ToUnit(PressureUnit.psi);

            // The pressure is converted to psi before sending. For example, channel 1 at 100 psi
            // gives "Z0001 100". The number uses invariant-culture formatting.
            string myCommand = string.Format(CultureInfo.InvariantCulture, "Z{0} {1}", channelHex, newPressure.Value);

            AnalyseReturnValueHandler<List<double>> a = (string[] returnValue, out List<double> result) =>
            {
                result = new List<double>();

                if (returnValue.Length == 0 || String.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]);
                List<double> channelValues = ExtractDoubles(tmp.Split(' '));
                // Exactly one value per requested entry is required. Otherwise the result is an
                // empty list.
                if (channelValues == null || channelValues.Count != channels.Count)
                    return false;
                
                var temp = channelValues;
                // Reversed in place so values follow ascending channel order.
                temp.Reverse();
                result = temp;

                return true;
            };
            return base.OnExecute<List<double>>(a, myCommand);
        }
        #endregion

        #region 多点校准：启动校准  C“ 00” 
        //VV-NNNN “C 00 0004 2 31” 启动通道1校准模式，点号2，压力31.0
        //VV-NNNN “C 00 0004 2 31” & 43 20 30 30 200 31 20 32 20 31 20 20 ASCIITrimStart C00 0004 2 31 响应（见C 01） “ A ”
        //VV-NNNN “C 00 0004 5 20 11 14 99 81” 
        //启动通道1校准模式，共5点，
        //第一点的压力开始点为20.0，终点为11.0，
        //第二点的压力开始点为14.0，终点为99.0，第三点的压力点是81.0。
        //注意点顺序与“C 01”中不同点要区分 
        public iResponse StartMultiPointCal(List<int> channels, int pointCount)
        {
            // Sorts the caller's list in place.
            channels.Sort();

            string channelHex = String.Empty;
            if (!GetChannelHexValue(channels, out channelHex))
                return new iResponse<List<double>>(new List<iResult>(),
                    iErrorCode.Fault4000);

            // Point count is inserted as given without a range check. The trailing "1 32" is sent
            // unchanged on every call. For example, channels {1} with 5 points give "C 00 0001 5 1
            // 32".
            string myCommand = string.Format("C 00 {0} {1} 1 32", channelHex, pointCount);

            AnalyseReturnValueHandler a = new AnalyseReturnValueHandler((string[] returnValue) =>
            {
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                if (string.IsNullOrEmpty(result) || result.Trim() != "A")
                    return false;

                return true;
            });
            return base.OnExecute(a, myCommand);
        }
        #endregion

        #region 多点校准：执行单点校准  C “01”
        /// <summary>
        /// VV-NNNN “C 01 1 10.34” 校准第一点输入值为10.34
        /// VV-NNNN “C 01 1 10.34” & 43 20 30 31 20 31 20 31 30 2E 33 34 ASCIITrimStart C01 1 10.4 响应（将输入压力返回） }33 3B 33 31 2E 30 “313.0（'1’）
        /// VV-NNNN “C 01 2 16.3” 校准第二点输入值为16.3
        /// VV-NNNN “C 01 2 16.3” &43 20 30 31 20 32 20 31 36 2E 33 ASCIITrimStart C01 2 16.3 响应（将输入压力返回） }33 3B 31 36 2E 30 “316.0” 单位为模块设置类型
        /// VV-NNNN “C 01 1 10.34” 重复校准第一点输入
        /// VV-NNNN “C 01 1 10.34” & 43 20 30 31 20 31 20 31 30 2E 33 34 ASCIITrimStart C01 1 10.4 响应（将输入压力返回） }33 3B 33 31 2E 30 “313.0（'1’）
        /// </summary>
        public iResponse<List<Pressure>> ExecutePointCal(int pointIndex, Pressure calPoint)
        {
            // Point indexes start at 1. Zero or a negative index returns Fault4000 without sending
            // anything.
            if (pointIndex < 1)
                return new iResponse<List<Pressure>>(new List<iResult>(),
                    iErrorCode.Fault4000);

            // The device receives the pressure in psi. For example, point 2 at 16.3 psi gives "C
            // 01 2 16.3".
            Pressure newPressure = calPoint.ToUnit(PressureUnit.psi);

            string myCommand = string.Format(CultureInfo.InvariantCulture, "C 01 {0} {1}", pointIndex, newPressure.Value);

            AnalyseReturnValueHandler<List<Pressure>> a = (string[] returnValue, out List<Pressure> result) =>
            {
                result = new List<Pressure>();

                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]);
                List<double> channelValues = ExtractDoubles(tmp.Split(' '));
                // At least one value must parse. Unlike the other reads, the count is not tied to
                // any channel list.
                if (channelValues == null || channelValues.Count <= 0)
                    return false;

                foreach (var channelVal in channelValues)
                {
                    // Every echoed value is labelled psi, with no conversion factor applied.
                    result.Add(new Pressure(channelVal,PressureUnit.psi));
                }
    
                // Reversed so the first reported value ends up last.
                result.Reverse();

                return true;
            };
            return base.OnExecute<List<Pressure>>(a, myCommand);
        }
        #endregion

        #region 多点校准：保存校准文件  C “02”
        /// <summary>
        /// VV-NNNN “C 02” 保存校准数据
        /// VV-NNNN “C 02” & 43 20 30 32 ASCIITrimStart C02 响应 “A”
        /// </summary>
        public iResponse SaveMultiPointCal()
        {
            // Sends the save command for the multi-point calibration. Success requires an "A"
            // reply.
            string myCommand = "C 02";

            AnalyseReturnValueHandler a = new AnalyseReturnValueHandler((string[] returnValue) =>
            {
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                if (string.IsNullOrEmpty(result) || result.Trim() != "A")
                    return false;

                return true;
            });
            return base.OnExecute(a, myCommand);
        }
        #endregion

        #region 多点校准：取消校准文件  C “03”
        /// <summary>
        /// VV-NNNN “C 03” 取消校准
        /// VV-NNNN “C 03” & 43 20 30 33 ASCIITrimStart C03 响应 “A” 取消校准
        /// </summary>
        public iResponse CancelMultiPointCal()
        {
            // Sends the cancel command for the multi-point calibration. Success requires an "A"
            // reply.
            string myCommand = "C 03";

            AnalyseReturnValueHandler a = new AnalyseReturnValueHandler((string[] returnValue) =>
            {
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                if (string.IsNullOrEmpty(result) || result.Trim() != "A")
                    return false;

                return true;
            });
            return base.OnExecute(a, myCommand);
        }
        #endregion

        #region 保存零位模块校准文件 w08
        /// <summary>
        /// VV-NNNN “w08” 将零位校准数据保存到EEPROM
        /// VV-NNNN “w08” 内部指令%w08%0d%0a 响应 使EEprom中零位校准系数中的停止位不再等于0AH,以防寄存器失效。
        /// VV-NNNN “w08” 响应：SW-NNNN v08的响应为超时，但v08执行后压力会加载到内存中，从而开始正常工作。
        /// v08指令超时是因为EEPROM保存需要一定的时间，而响应固定的延迟了50ms，解决方案是：将其固定延迟改为动态延迟，
        /// 每发送一条指令改变一次时间，发送指令时间=响应时间+10ms，因此将响应时间从50ms改为大约570ms。
        /// </summary>
        /// <returns>保存成功返回true.</returns>
        public iResponse SaveZeroCalDataToPersistentStorage()
        {
             // Stores the zero calibration in EEPROM.
             string myCommand = "w08";

             AnalyseReturnValueHandler a = (string[] returnValue) =>
             {
                 if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                     return false;

                 string result = FilterPrintableCharacters(returnValue[0]);

                 if (string.IsNullOrEmpty(result) || result.Trim() != "A")
                     return false;

                 return true;
             };
             // Uses its own policy in place of the default one. It differs only in the last
             // argument (1 here, 3 by default).
             return base.OnExecute(a, new iPolicy(1000,500,1), myCommand);
        }
        #endregion

        #region w09:保存满量程模块校准文件（w09等同于C00）
        /// <summary>
        /// VV-NNNN “w09” 保存满量程模块校准文件数据到EEPROM
        /// VV-NNNN “w09” 响应 AOK
        /// </summary>
        public iResponse SaveFullSpanCalDataToPersistentStorage()
        {

            // Stores the full-span calibration in EEPROM.
            string myCommand = "w09";

            AnalyseReturnValueHandler a = (string[] returnValue) =>
            {
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                if (string.IsNullOrEmpty(result) || result.Trim() != "A")
                    return false;

                return true;
            };
            // Uses the same single-attempt style policy as the zero save.
            return base.OnExecute(a,new iPolicy(1000,500,1), myCommand);
        }
        #endregion

        #region 通道的校准系数
        /// <summary>
        /// VV-NNNN “u0 AA 0000-01”(0d 0a) 响应 见说明
        /// 
        /// VV-NNNN “u0 10 0000-01” &66 49 30 30 30 30 30 31 NONE HexCmd 响应 29 237.013 -1.042e-5 ICString
        /// 使用此命令可以读取通道1的中点，物产偏移和斜率。在此例中，u0 10响应为233.143，0.000633，-1.042e-5
        /// 
        /// VV-NNNN “u0 AA 0000-01”(0d 0a) 命令说明：AA：channel number (see below)
        /// 通道号：模块（10）通道1；通道2（20）；通道3（30）等等。
        /// 如果AA为零，扫描器会返回通道1的斜率偏移值，并且可以直接使用。
        /// 
        /// VV-NNNN “x04D0x” 当u0AA指令出现错误时出现
        /// </summary>
        public iResponse<CalCoefficient> GetChannelCalCoefficient(int channelNumber)
        {

            string channelHex = String.Empty;
            // Channels are limited to 1–16 here, so the channel-0 mapping in GetChannelHexAA is
            // never reached from this method. For example, channel 1 gives "u00100-01" and channel
            // 10 gives "u00A00-01".
            if (channelNumber <= 0 || channelNumber > 16 || !GetChannelHexAA(channelNumber, out channelHex))
                return new iResponse<CalCoefficient>(new List<iResult>(),
                    iErrorCode.Fault4000);

            string myCommand = "u0" + channelHex + "00-01";

            AnalyseReturnValueHandler<CalCoefficient> a = (string[] returnValue, out CalCoefficient result) =>
            {
                result = new CalCoefficient();

                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string tmp = FilterPrintableCharacters(returnValue[0]);
                List<double> values = ExtractDoubles(tmp.Split(' '));
                // The reply must parse to exactly three numbers: midpoint, offset and slope. The
                // midpoint is not stored.
                if (values == null || values.Count != 3)
                    return false;

                // Replaces the empty placeholder only after the reply has passed every check.
                result = new CalCoefficient()
                { 
                    ChannelNumber = channelNumber,
                    Offset = values[1],
                    Slope = values[2],
                };

                return true;
            };
            return base.OnExecute<CalCoefficient>(a, myCommand);
         
        }
        #endregion

        #region 设置校准系数
        /// <summary>
        /// VV-NNNN “v010000-01 243.564 .005371”(0d 0a) 客户端请求格式：76（v） 30（Hex批量循环）
        /// Hex(channel“AA”) 30303030 30312030 20352E33 31363420 30303533 37312E30 (ICString“-1”)(0d) (0a)
        /// 响应 41（A） 设置完成 
        /// 
        /// “xHZAA-0000-01 xxxx.x xxx.x”(0d 0a) 设置通道AA（任一通道）offset为ICString()，slop为ICString()。
        /// 例如，如果u0 AA响应为233.143，0.000633，-1.042e-5，v010000-01 233.10 .000634将会重置offset和slop在一个小数位。
        /// </summary>

        public iResponse SetChannelCalCoefficient(CalCoefficient coefficient)
        {
            string channelHex = String.Empty;
            // A null coefficient or a channel outside 1–16 returns Fault4000 without sending
            // anything.
            if (coefficient == null || coefficient.ChannelNumber <= 0 || coefficient.ChannelNumber > 16 || !GetChannelHexAA(coefficient.ChannelNumber, out channelHex))
                return new iResponse<CalCoefficient>(new List<iResult>(),
                    iErrorCode.Fault4000);

            // For example, channel 1 with offset 243.564 and slope 0.005371 gives "v00100-01
            // 243.564 0.005371". The numbers use invariant-culture formatting.
            string myCommand = string.Format(CultureInfo.InvariantCulture, "v0{0}00-01 {1} {2}",channelHex,coefficient.Offset,coefficient.Slope);

            AnalyseReturnValueHandler a = new AnalyseReturnValueHandler((string[] returnValue) =>
            {
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string result = FilterPrintableCharacters(returnValue[0]);

                // The write counts as done only when the device answers "A". The values are not
                // read back.
                if (string.IsNullOrEmpty(result) || result.Trim() != "A")
                    return false;
                return true;
            }
            );
            return base.OnExecute(a, myCommand);
        }
        #endregion
    }
    #endregion
}
