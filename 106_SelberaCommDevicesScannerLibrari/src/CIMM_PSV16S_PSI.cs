/*
 * Drives a 16-channel pressure scanner over serial, TCP, UDP or a caller-supplied ICommClient,
 * using short text commands. Each public command builds a request string and a reply handler, then
 * passes both to the inherited OnExecute. Channels are chosen by a 16-bit mask written as four hex
 * digits, and multi-value replies are split into numbers, reversed and paired with the channel
 * numbers in ascending order. Pressure readings are divided by a scaler that is fetched from the
 * device on first use and cached in _EUTransferScaler. The remaining commands cover zero and span
 * calibration, a point-by-point calibration sequence, saving to flash and per-channel offset/slope
 * coefficients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Text.RegularExpressions;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.ScannerLibraries
{
    /// <summary>
    /// PSV16S压力扫描器（基于CIMM SCPI协议）
    /// <para> 模块名称：Selbera.Comm.Devices.ScannerLibraries </para>
    /// <para> 功能描述：实现压力扫描器的控制和数据获取功能，基于CIMM SCPI协议 </para>
    /// <para> 版本：1.0.0 </para>
    /// <para> 备注：适配Xmas11.Comm基础设施的压力扫描器实现 </para>
    /// </summary>
    public class CIMM_PSV16S_PSI : SCPIBaseDevice
    {
        /// <summary>
        /// EU数值缩放因子（未读取时为NaN）
        /// </summary>
        private double _EUTransferScaler = Double.NaN;

        #region 构造函数
        /// <summary>
        /// TCP连接构造函数
        /// </summary>
        /// <param name="ipAddress">TCP/IP地址</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">是否面向连接的传输控制协议</param>
        public CIMM_PSV16S_PSI(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends with ConstructDefaultInfo, so name, serial number, command
            // postfix and retry policy are the same whichever transport is chosen.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// UDP连接构造函数
        /// </summary>
        /// <param name="ipAddress">TCP/IP地址</param>
        /// <param name="port">端口</param>
        public CIMM_PSV16S_PSI(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 串口构造函数
        /// </summary>
        /// <param name="serialPortName">串口方式时的com端口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public CIMM_PSV16S_PSI(String serialPortName, Int32 baudrate, Int32 databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 串口构造函数（使用默认设置）
        /// </summary>
        /// <param name="serialPortName">com端口名称</param>
        public CIMM_PSV16S_PSI(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // These serial settings are the same values that ConstructDefaultInfo registers as the
            // default settings.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 串口构造函数
        /// </summary>
        /// <param name="settings">串口设置</param>
        public CIMM_PSV16S_PSI(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 自定义通信方式的构造函数
        /// </summary>
        /// <param name="commInstance"></param>
        public CIMM_PSV16S_PSI(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造缺省信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registered for every transport, not only serial. The values match the ones the
            // single-argument serial constructor passes to the base class.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));

            this.Name = "PSV16S";
            // The serial number starts empty; GetSN below only forwards to the base class and does
            // not set it here.
            this.SN = String.Empty;
            this.Tag = new object();
            // The command postfix is a single NUL character. Replies are passed through
            // FilterPrintableCharacters, which strips control characters such as NUL before any
            // comparison.
            this.CmdPostfixs = new char[] { '\0' };

            // Default policy for every OnExecute call that does not pass its own. The two
            // flash-save commands pass a policy that differs from this one only in its last
            // argument.
            this.Policy = new iPolicy(1000, 500, 3);
        }
        #endregion

        #region 初始化设备
        /// <summary>
        /// 上电清零 / 初始化或系统复位（等效于压力通道全部归零(默认不会进行压力归零)）
        /// </summary>
        /// <returns></returns>
        public iResponse PowerOnClear()
        {
            // IsExist sends this same command, so a connection check has the same effect on the
            // device as calling PowerOnClear directly.
            string requestMessage = "A";

            // Success means the first reply line, once control characters and '?' are removed and
            // it is trimmed, is exactly "A". An empty reply array or empty first line fails.
            // SetEUTransferScaler, the multi-point save/cancel commands, the flash saves and
            // SetChannelCalCoefficient use the same acknowledgement check.
            AnalyseReturnValueHandler returnHandler = (string[] returnValue) =>
            {
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string reply = FilterPrintableCharacters(returnValue[0]);

                if (!string.IsNullOrEmpty(reply) && reply.Trim() == "A")
                    return true;
                else
                    return false;
            };

            return OnExecute(returnHandler, requestMessage);
        }
        #endregion

        #region 基础参数
        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // The reply is a hex number that ParseVersion turns into a decimal version string.
            string requestMessage = "q01";

            AnalyseReturnValueHandler<string> returnHandler = ParseVersion;

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 获取 PUSH-CAL 阀的压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPushCalValvePressureRange()
        {
            // PSV16S-PSI 的 PUSH-CAL 阀压力范围固定为 80 psi 至 125 psi
            PressureRange pushCalvalvePressureRange = new PressureRange(80.0, 125.0, PressureUnit.psi);
            // The range is a constant built without any device traffic. Because the list of result
            // entries is empty, no communication failure can be reported here.
            return new iResponse<PressureRange>(new List<iResult>(), pushCalvalvePressureRange);
        }

        /// <summary>
        /// 获取设备支持的压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // The reply is a hex sensor range code, which ParsePressureRange looks up in
            // _PressureSensorRangeCodes.
            string requestMessage = $"u5010A";

            AnalyseReturnValueHandler<PressureRange> returnHandler = ParsePressureRange;

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 获取所有通道的压力值
        /// </summary>
        /// <param name="channels">通道集合[1-16]</param>
        /// <returns>PressureData结果集</returns>
        public iResponse<List<ChannelData<Int32>>> GetAllChannelPressure(List<Int32> channels)
        {
            // Sorts the caller's own list in place, so a null list throws here before any check.
            // Ascending order is needed because the reversed reply values are paired with the
            // channels by position.
            channels.Sort();

            #region 默认压力压缩比
            // The scaler is set up on the first reading only. SetEUTransferScaler's result is not
            // checked, and only the read-back decides success.
            if (Double.IsNaN(_EUTransferScaler))
            {
                // 设置 EUTransferScaler 
                SetEUTransferScaler();

                // 读取 EUTransferScaler
                var engineerValue = GetEUTransferScaler();

                // 设置并返回
                if (!engineerValue.IsCorrect)
                {
                    // The scaler stays NaN on this path, so the next reading call retries the
                    // set-and-read sequence.
                    return new iResponse<List<ChannelData<Int32>>>(new List<iResult>(), iErrorCode.Fault2001);
                }
                else
                {
                    // Cached for the lifetime of this object. GetChannelPressure shares the same
                    // field, so whichever reading method runs first initialises it for both.
                    _EUTransferScaler = engineerValue.Result;
                }
            }
            #endregion

            // Local copy captured by the reply handler below, so the division uses the value in
            // effect when the request was built.
            double scaler = _EUTransferScaler;
            string channelStr = string.Empty;
            // 改用连续字符串形式传输8个字节 3031 3530 3530 3131 => 16路通道同时读值 
            if (!GetChannelHexValue(channels, out channelStr))
                return new iResponse<List<ChannelData<Int32>>>(new List<iResult>(), iErrorCode.Fault4000);

            // Example: channels [16, 3, 1] are sorted to [1, 3, 16]. The mask is 0x0001 | 0x0004 |
            // 0x8000 = 0x8005, so the request is "r80050".
            string requestMessage = $"r{channelStr}0";

            AnalyseReturnValueHandler<List<ChannelData<Int32>>> returnHandler = (string[] returnValue, out List<ChannelData<Int32>> result) =>
            {
                result = new List<ChannelData<Int32>>();
                // Only the first reply line is parsed. On every failure path the result is an
                // empty list rather than null.
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string data = FilterPrintableCharacters(returnValue[0]);

                // Tokens that ICStringToDouble cannot parse are dropped rather than failing the
                // reply. The count check that follows is the only guard against missing values.
                List<double> doubleValues = ExtractDoubles(data.Split(' '));
                // The number of parsed values must equal the length of the caller's list. A list
                // with duplicate channel numbers still counts every entry, even though the mask
                // sets each channel's bit once.
                if (doubleValues == null || doubleValues.Count != channels.Count)
                    return false;

                // 通道和通道值对应关系全反过来了。 comma
                var channelPressureValues = doubleValues.Select(channelVal => new Pressure(channelVal / scaler, PressureUnit.psi)).Reverse().ToList();
                // Copy of the sorted channel list, which is zipped with the reversed values.
                // Example: channels [1, 3] with reply "200 100" and scaler 1.0 give values [200,
                // 100], reversed to [100, 200], so channel 1 gets 100 psi and channel 3 gets 200
                // psi.
                var channelNumers = new List<Int32>(channels);
                // Zip stops at the shorter sequence, but the count check above has already made
                // both sequences the same length.
                result = channelNumers.Zip(channelPressureValues, (channelNum, pressure) => new ChannelData<int>(channelNum, pressure)).ToList();
                return true;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 获取通道的压力值
        /// </summary>
        /// <param name="channelNumber">通道序号【1 - 16】.</param>
        /// <returns>返回通道当前压力值.</returns>
        public iResponse<Pressure> GetChannelPressure(Int32 channelNumber)
        {
            #region 默认压力压缩比
            // Same lazy scaler initialisation as GetAllChannelPressure. Failure returns Fault2001
            // and leaves the cache at NaN for a later retry.
            if (Double.IsNaN(_EUTransferScaler))
            {
                // 设置 EUTransferScaler 
                SetEUTransferScaler();

                // 读取 EUTransferScaler
                var engineerValue = GetEUTransferScaler();

                // 设置并返回
                if (!engineerValue.IsCorrect)
                {
                    return new iResponse<Pressure>(new List<iResult>(), iErrorCode.Fault2001);
                }
                else
                {
                    _EUTransferScaler = engineerValue.Result;
                }
            }
            #endregion

            double scaler = _EUTransferScaler;
            string channelStr = string.Empty;
            // Out-of-range channels (below 1 or above 16) are rejected here with Fault4000 before
            // anything is sent. Example: channel 5 gives mask "0010" and request "r00100".
            if (!GetChannelHexValue(channelNumber, out channelStr))
                return new iResponse<Pressure>(new List<iResult>(), iErrorCode.Fault4000);

            string requestMessage = $"r{channelStr}0";

            AnalyseReturnValueHandler<Pressure> returnHandler = (string[] returnValue, out Pressure result) =>
            {
                result = Pressure.Empty;
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string data = FilterPrintableCharacters(returnValue[0]);
                Double channelValue = Double.NaN;
                // The whole filtered and trimmed line must parse as one number. A reply with
                // several space-separated values fails instead of returning the first value.
                if (iAnalyzer.ICStringToDouble(data.Trim(), out channelValue))
                {
                    // Example: a raw value of 12.5 with a cached scaler of 1.0 gives 12.5 psi. The
                    // unit is always psi regardless of the sensor range.
                    result = new Pressure(channelValue / scaler, PressureUnit.psi);
                    return true;
                }

                result = Pressure.Empty;
                return false;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 获取EU数值缩放因子
        /// </summary>
        /// <returns></returns>
        public iResponse<Double> GetEUTransferScaler()
        {
            // Public, and also called internally the first time a reading method runs. Its parsed
            // value becomes the divisor for all later pressure readings.
            string requestMessage = "u01101-01";

            AnalyseReturnValueHandler<Double> returnHandler = ParseEUTransferScaler;

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 设置EU数值缩放因子
        /// </summary>
        /// <returns></returns>
        public iResponse SetEUTransferScaler()
        {
            // Always writes the fixed value 1.0. There is no parameter for another scaler.
            string requestMessage = $"v01101 1.0";

            AnalyseReturnValueHandler returnHandler = (string[] returnValue) =>
            {
                if (returnValue.Length == 0
                || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string reply = FilterPrintableCharacters(returnValue[0]);

                if (!string.IsNullOrEmpty(reply) && reply.Trim() == "A")
                    return true;
                else
                    return false;
            };

            return OnExecute(returnHandler, requestMessage);
        }
        #endregion

        #region 通道校准 - 基础校准

        /// <summary>
        /// 校准零点 / 通道归零校准
        /// <para> 零点校准时不允许输入负压 </para>
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="calPoint">设置零压力</param>
        /// <returns></returns>
        public iResponse<List<double>> ZeroCal(List<Int32> channels, Pressure calPoint)
        {
            // As in GetAllChannelPressure, the caller's list is reordered in place and must not be
            // null.
            channels.Sort();

            string channelStr = string.Empty;
            // An empty or null list yields mask "0000" here. Any channel outside 1..16 returns
            // Fault4000 without sending.
            if (!GetChannelHexValue(channels, out channelStr))
                return new iResponse<List<double>>(new List<iResult>(), iErrorCode.Fault4000);

            // Whatever unit the caller uses, the value sent to the device is in psi.
            var calPressure = calPoint.ToUnit(PressureUnit.psi);

            // Invariant formatting keeps a '.' decimal separator whatever the current culture.
            // Example: channels [1, 2] at 0 psi give "h0003 0".
            string requestMessage = FormattableString.Invariant($"h{channelStr} {calPressure.Value}");

            AnalyseReturnValueHandler<List<double>> returnHandler = (string[] returnValue, out List<double> result) =>
            {
                result = new List<double>();
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string data = FilterPrintableCharacters(returnValue[0]);

                // The reply must contain exactly one number per requested channel, counted against
                // the caller's list including any duplicates.
                List<double> doubleValues = ExtractDoubles(data.Split(' '));
                if (doubleValues == null || doubleValues.Count != channels.Count)
                    return false;

                // 通道和通道值对应关系全反过来了。 comma
                foreach (var channelVal in doubleValues)
                {
                    result.Add(channelVal);
                }
                // Values are returned in the reverse of reply order, matching the ascending
                // channel list by index. Unlike the pressure readings, they are raw numbers not
                // divided by the scaler.
                result.Reverse();

                return true;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 执行全量程校准 / 通道满量程校准
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="calPoint">设置量程压力</param>
        /// <returns></returns>
        public iResponse<List<double>> FullSpanCal(List<Int32> channels, Pressure calPoint)
        {
            // Same sorting, masking and reply handling as ZeroCal. Only the command letter
            // differs.
            channels.Sort();

            string channelStr = string.Empty;
            if (!GetChannelHexValue(channels, out channelStr))
                return new iResponse<List<double>>(new List<iResult>(), iErrorCode.Fault4000);

            var calPressure = calPoint.ToUnit(PressureUnit.psi);

            // Example: channels [4] at 100 psi give mask "0008" and request "Z0008 100".
            string requestMessage = FormattableString.Invariant($"Z{channelStr} {calPressure.Value}");

            AnalyseReturnValueHandler<List<double>> returnHandler = (string[] returnValue, out List<double> result) =>
            {
                result = new List<double>();
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string data = FilterPrintableCharacters(returnValue[0]);

                List<double> doubleValues = ExtractDoubles(data.Split(' '));
                if (doubleValues == null || doubleValues.Count != channels.Count)
                    return false;

                // 通道和通道值对应关系全反过来了。 comma
                foreach (var channelVal in doubleValues)
                {
                    result.Add(channelVal);
                }
                // Reversed for the same reason as in ZeroCal, so index i corresponds to the i-th
                // channel in ascending order.
                result.Reverse();

                return true;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        #endregion

        #region 通道校准 - 高级校准
        /// <summary>
        /// 开启多点校准模式
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="pointCount"></param>
        /// <returns></returns>
        public iResponse StartMultiPointCal(List<Int32> channels, Int32 pointCount)
        {
            // 该控制器没有使用到
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// 执行一点校准
        /// <para>切记： 多点校准时，必需按顺序执行校准点。 如 1, 2, 3</para>
        /// </summary>
        /// <param name="pointIndex">从1开始的点数</param>
        /// <param name="calPoint">校准点信息</param>
        /// <returns></returns>
        public iResponse<List<Pressure>> ExecutePointCal(Int32 pointIndex, Pressure calPoint)
        {
            // Point indexes start at 1. Zero or negative values return Fault4000 without sending
            // anything. Nothing here checks that points arrive in the order the summary requires.
            if (pointIndex < 1)
                return new iResponse<List<Pressure>>(new List<iResult>(), iErrorCode.Fault4000);

            Pressure fixCalPoint = calPoint.ToUnit(PressureUnit.psi);
            // No channel mask is sent; the command carries only the point index and the psi value.
            // Example: point 2 at 15 psi gives "C 01 2 15".
            string requestMessage = FormattableString.Invariant($"C 01 {pointIndex} {fixCalPoint.Value}");

            // Any non-zero number of values is accepted. The values are returned as unscaled psi
            // in reverse reply order.
            AnalyseReturnValueHandler<List<Pressure>> returnHandler = ParsePointCalResult;

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 保存多点校准数据
        /// </summary>
        /// <returns></returns>
        public iResponse SaveMultiPointCal()
        {
            // Ends the point sequence started with ExecutePointCal. StartMultiPointCal sends
            // nothing, so this sequence does not depend on it.
            string requestMessage = "C 02";

            AnalyseReturnValueHandler returnHandler = (string[] returnValue) =>
            {
                if (returnValue.Length == 0
                || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string reply = FilterPrintableCharacters(returnValue[0]);

                if (!string.IsNullOrEmpty(reply) && reply.Trim() == "A")
                    return true;
                else
                    return false;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 取消多点校准
        /// <para>已校准的数据将被丢弃（保守策略）</para>
        /// <para>清空“正在校准点”,清空“已采集校准数据”,恢复为校准前状态</para>
        /// </summary>
        /// <returns></returns>
        public iResponse CancelMultiPointCal()
        {
            // Alternative to SaveMultiPointCal for ending a point sequence. It uses the same "A"
            // acknowledgement check.
            string requestMessage = "C 03";

            AnalyseReturnValueHandler returnHandler = (string[] returnValue) =>
            {
                if (returnValue.Length == 0
                || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string reply = FilterPrintableCharacters(returnValue[0]);

                if (!string.IsNullOrEmpty(reply) && reply.Trim() == "A")
                    return true;
                else
                    return false;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 将在仪器RAM中执行（并保存在RAM中）的零点调整数据的副本保存到闪存（永久性存储器）中  不包括多点校正数据。
        /// </summary>
        /// <returns></returns>
        public iResponse SaveZeroCalDataToPersistentStorage()
        {
            // Runs with an explicit policy instead of the default set in ConstructDefaultInfo,
            // because the flash write takes longer.
            string requestMessage = "w08";

            AnalyseReturnValueHandler returnHandler = (string[] returnValue) =>
            {
                if (returnValue.Length == 0
                || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string reply = FilterPrintableCharacters(returnValue[0]);

                if (!string.IsNullOrEmpty(reply) && reply.Trim() == "A")
                    return true;
                else
                    return false;
            };

            // 写入闪存会花费很长时间
            return OnExecute(returnHandler, new iPolicy(1000, 500, 1), requestMessage);
        }

        /// <summary>
        /// 将在仪器RAM中执行（并保存在RAM中）的量程调整数据的副本保存到闪存（永久性存储器）中  不包括多点校正数据。
        /// </summary>
        /// <returns></returns>
        public iResponse SaveFullSpanCalDataToPersistentStorage()
        {
            // Span counterpart of the zero-data flash save. It uses the same explicit policy and
            // the same acknowledgement check.
            string requestMessage = "w09";

            AnalyseReturnValueHandler returnHandler = (string[] returnValue) =>
            {
                if (returnValue.Length == 0
                || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string reply = FilterPrintableCharacters(returnValue[0]);

                if (!string.IsNullOrEmpty(reply) && reply.Trim() == "A")
                    return true;
                else
                    return false;
            };

            // 写入闪存会花费很长时间
            return OnExecute(returnHandler, new iPolicy(1000, 500, 1), requestMessage);
        }
        #endregion 

        #region 通道校准 - 高阶校准(非RecalAll模式)

        /// <summary>
        /// 获取通道校准系数
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <returns></returns>
        public iResponse<CalCoefficient> GetChannelCalCoefficient(Int32 channelNumber)
        {
            string channelStr = string.Empty;

            // Channel 0 is rejected by the range check before GetChannelHexAA runs, so that
            // helper's special mapping for 0 is never used here.
            if (channelNumber <= 0 || channelNumber > 16 || !GetChannelHexAA(channelNumber, out channelStr))
                return new iResponse<CalCoefficient>(new List<iResult>(), iErrorCode.Fault4000);

            // The channel is written as two hex digits. Example: channel 10 gives "0A" and the
            // request "u00A00-01".
            string requestMessage = $"u0{channelStr}00-01";

            AnalyseReturnValueHandler<CalCoefficient> returnHandler = (string[] returnValue, out CalCoefficient result) =>
            {
                result = new CalCoefficient();
                if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string data = FilterPrintableCharacters(returnValue[0]);

                List<double> doubleValues = ExtractDoubles(data.Split(' '));
                // Exactly two numbers are required, read as offset then slope in reply order (this
                // reply is not reversed).
                if (doubleValues == null || doubleValues.Count != 2)
                    return false;

                // The channel number stored in the result comes from the argument, not from the
                // reply.
                result = new CalCoefficient() { ChannelNumber = channelNumber, Offset = doubleValues[0], Slope = doubleValues[1] };
                return true;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        /// <summary>
        /// 设置通道校准系数
        /// </summary>
        /// <param name="coefficient"></param>
        /// <returns></returns>
        public iResponse SetChannelCalCoefficient(CalCoefficient coefficient)
        {
            // Accepts the same channel range as GetChannelCalCoefficient, so a coefficient read
            // there can be written back unchanged.
            string channelStr = string.Empty;

            // A null coefficient or a channel outside 1..16 returns Fault4000 before any request
            // is built.
            if (coefficient == null || coefficient.ChannelNumber <= 0 || coefficient.ChannelNumber > 16 || !GetChannelHexAA(coefficient.ChannelNumber, out channelStr))
                return new iResponse<CalCoefficient>(new List<iResult>(), iErrorCode.Fault4000);

            // Offset and slope are formatted with the invariant culture.
            string requestMessage = FormattableString.Invariant($"v0{channelStr}00-01 {coefficient.Offset} {coefficient.Slope}");

            // Only the acknowledgement is checked. The written offset and slope are not read back.
            AnalyseReturnValueHandler returnHandler = (string[] returnValue) =>
            {
                if (returnValue.Length == 0
                || string.IsNullOrEmpty(returnValue[0]))
                    return false;

                string reply = FilterPrintableCharacters(returnValue[0]);

                if (!string.IsNullOrEmpty(reply) && reply.Trim() == "A")
                    return true;
                else
                    return false;
            };

            return OnExecute(returnHandler, requestMessage);
        }

        #endregion

        #region 压力扫描控制器
        /// <summary>
        /// 检查设备连接状态
        /// </summary>
        /// <returns>如果设备连接正常返回true，否则返回false</returns>
        public override bool IsExist()
        {
            // 使用PowerOnClear方法检测
            var response = this.PowerOnClear();

            // Existence is judged only by whether PowerOnClear's reply is acknowledged. A timeout
            // or any other reply counts as absent.
            return response.IsCorrect;
        }

        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns>设备序列号字符串</returns>
        public override string GetSN()
        {
            // 使用基类获取基本信息
            return base.GetSN();
        }
        #endregion

        #region 特定实用方法 派生类。。。
        /// <summary>
        /// 过滤控制字符、代理字符和问号(3F 代表未知字符)
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string FilterPrintableCharacters(string input)
        {
            try
            {
                // Removes control characters (NUL, CR, LF and the like), surrogate halves and '?'
                // from the reply. Example: "A\r\n" becomes "A".
                return new string(input.Where(c => !char.IsControl(c) && !char.IsSurrogate(c) && c != '?').ToArray());
            }
            catch
            {
                // On an exception the input is returned unchanged. Callers check for null or empty
                // before calling this.
                return input;
            }
        }

        /// <summary>
        /// 获取通道的标志
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="channelHex"></param>
        /// <returns></returns>
        public bool GetChannelHexValue(Int32 channel, out string channelHex)
        {
            channelHex = string.Empty;

            // Channels outside 1..16 leave channelHex empty and return false.
            if (channel < 1 || channel > 16)
                return false;

            // 左移
            Int32 value = 1 << (channel - 1);

            // 转换为4位16进制：0001，0002，0004，0008，0010
            string hex = value.ToString("X4");

            // Example: channel 1 gives "0001", channel 5 gives 1 << 4 = 16 = "0010", and channel
            // 16 gives "8000".
            channelHex = hex;
            return true;
        }

        /// <summary>
        /// 获取通道的标志
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="channelHex"></param>
        /// <returns></returns>
        public bool GetChannelHexValue(List<Int32> channels, out string channelHex)
        {
            channelHex = string.Empty;

            // A null or empty list is reported as success with mask "0000". The callers then send
            // a request that selects no channels.
            if (channels == null || channels.Count == 0)
            {
                channelHex = "0000";
                return true;
            }

            // Every entry is range-checked before any bit is set, so one bad channel fails the
            // whole list and leaves channelHex empty.
            foreach (var channel in channels)
            {
                if (channel < 1 || channel > 16)
                    return false;
            }

            // 累加采集通道的二进制得到目标值
            ushort intValue = 0;
            // Distinct keeps duplicates from mattering. ORing a bit twice leaves it set either
            // way.
            foreach (Int32 channel in channels.Distinct())
            {
                // 左移
                Int32 bitSize = channel - 1;

                // Example: [1, 3, 16] gives 0x0001 | 0x0004 | 0x8000 = 0x8005, formatted below as
                // "8005". The highest channel uses bit 15, which still fits in a ushort.
                intValue |= (ushort)(1 << bitSize);
            }

            // 转换为4位16进制：0001，0002，0004，0008，0010
            string hex = intValue.ToString("X4");

            channelHex = hex;
            return true;
        }

        /// <summary>
        /// 获取通道的转换参数
        /// </summary>
        /// <param name="channelNum"></param>
        /// <param name="channelHex"></param>
        /// <returns></returns>
        public bool GetChannelHexAA(Int32 channelNum, out string channelHex)
        {
            channelHex = string.Empty;

            if (channelNum >= 1 && channelNum <= 16)
            {
                // Two uppercase hex digits: 1 gives "01", 10 gives "0A", 16 gives "10".
                channelHex = channelNum.ToString("X2");
                return true;
            }

            // Zero maps to the fixed string "11" and counts as success. Any other value outside
            // 1..16 fails.
            if (channelNum == 0)
            {
                channelHex = "11";
                return true;
            }

            return false;
        }

        /// <summary>
        /// 验证字符是否是16进制
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private bool IsHexadecimal(string input)
        {
            // The '+' quantifier requires at least one character, so an empty string is not
            // treated as hexadecimal.
            return Regex.IsMatch(input, @"^[0-9a-fA-F]+$");
        }

        /// <summary>
        /// 提取所有double类型
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private List<double> ExtractDoubles(string[] input)
        {
            // Keeps only the tokens ICStringToDouble accepts, in their original order. The result
            // is never null, so callers' null checks never trigger.
            return input
                .Select(s => iAnalyzer.ICStringToDouble(s, out double d) ? (double?)d : null)
                .Where(d => d.HasValue)
                .Select(d => d.Value)
                .ToList();
        }
        #endregion

        #region 压力传感器范围代码映射
        /// <summary>
        /// Keyed by the decimal sensor range code that ParsePressureRange decodes from the device's
        /// hex reply. Only the Range member is read in this file. Several codes map to the same
        /// range (for example 10 and 28). Codes 0 and 62–64 map to PressureRange.Empty, which
        /// ParsePressureRange still returns as success.
        /// </summary>
        private static readonly Dictionary<int, PressureSensorRangeCodeInfo> _PressureSensorRangeCodes = new Dictionary<int, PressureSensorRangeCodeInfo>
{
    // 电压传感器（特殊，返回空范围）
    { 0, new PressureSensorRangeCodeInfo("电压：-5 至 5 V",PressureRange.Empty, PressureType.Unknown) },

    // PSI 压力传感器
    { 1, new PressureSensorRangeCodeInfo("PSID: -0.36 to 0.36", new PressureRange(-0.36, 0.36, PressureUnit.psi),  PressureType.Differential) },
    { 2, new PressureSensorRangeCodeInfo("PSID: -0.72 to 0.72", new PressureRange(-0.72, 0.72, PressureUnit.psi),  PressureType.Differential) },
    { 3, new PressureSensorRangeCodeInfo("PSID: -1 to 1", new PressureRange(-1.0, 1.0, PressureUnit.psi), PressureType.Differential) },
    { 4, new PressureSensorRangeCodeInfo("PSID: -2.5 to 2.5", new PressureRange(-2.5, 2.5, PressureUnit.psi), PressureType.Differential) },
    { 5, new PressureSensorRangeCodeInfo("PSID: -5 to 5", new PressureRange(-5.0, 5.0, PressureUnit.psi), PressureType.Differential) },
    { 6, new PressureSensorRangeCodeInfo("PSID: -5 to 10", new PressureRange(-5.0, 10.0, PressureUnit.psi), PressureType.Differential) },
    { 7, new PressureSensorRangeCodeInfo("PSID: -5 to 15", new PressureRange(-5.0, 15.0, PressureUnit.psi), PressureType.Differential) },
    { 8, new PressureSensorRangeCodeInfo("PSID: -5 to 30", new PressureRange(-5.0, 30.0, PressureUnit.psi), PressureType.Differential) },
    { 9, new PressureSensorRangeCodeInfo("PSID: 0 to 45", new PressureRange(0.0, 45.0, PressureUnit.psi), PressureType.Differential) },
    { 10, new PressureSensorRangeCodeInfo("PSID: 0 to 100", new PressureRange(0.0, 100.0, PressureUnit.psi), PressureType.Differential) },
    { 11, new PressureSensorRangeCodeInfo("PSID: 0 to 250", new PressureRange(0.0, 250.0, PressureUnit.psi), PressureType.Differential) },
    { 12, new PressureSensorRangeCodeInfo("PSID: 0 to 500", new PressureRange(0.0, 500.0, PressureUnit.psi), PressureType.Differential) },
    { 13, new PressureSensorRangeCodeInfo("PSID: 0 to 600", new PressureRange(0.0, 600.0, PressureUnit.psi), PressureType.Differential) },
    { 14, new PressureSensorRangeCodeInfo("PSID: 0 to 300", new PressureRange(0.0, 300.0, PressureUnit.psi), PressureType.Differential) },
    { 15, new PressureSensorRangeCodeInfo("PSID: 0 to 750", new PressureRange(0.0, 750.0, PressureUnit.psi), PressureType.Differential) },
    { 16, new PressureSensorRangeCodeInfo("PSID: -10 to 10", new PressureRange(-10.0, 10.0, PressureUnit.psi), PressureType.Differential) },
    { 17, new PressureSensorRangeCodeInfo("PSID: 12 to 15", new PressureRange(12.0, 15.0, PressureUnit.psi), PressureType.Differential) },
    { 18, new PressureSensorRangeCodeInfo("PSID: -12 to 30", new PressureRange(-12.0, 30.0, PressureUnit.psi), PressureType.Differential) },
    { 19, new PressureSensorRangeCodeInfo("PSID: -12 to 45", new PressureRange(-12.0, 45.0, PressureUnit.psi), PressureType.Differential) },
    { 20, new PressureSensorRangeCodeInfo("PSID: -12 to 20", new PressureRange(-12.0, 20.0, PressureUnit.psi), PressureType.Differential) },
    { 21, new PressureSensorRangeCodeInfo("PSID: 0 to 20", new PressureRange(0.0, 20.0, PressureUnit.psi), PressureType.Differential) },
    { 22, new PressureSensorRangeCodeInfo("PSID: 0 to 15", new PressureRange(0.0, 15.0, PressureUnit.psi), PressureType.Differential) },
    { 23, new PressureSensorRangeCodeInfo("PSID: -10 to 15", new PressureRange(-10.0, 15.0, PressureUnit.psi), PressureType.Differential) },
    { 24, new PressureSensorRangeCodeInfo("PSID: 0 to 5", new PressureRange(0.0, 5.0, PressureUnit.psi), PressureType.Differential) },
    { 25, new PressureSensorRangeCodeInfo("PSID: 0 to 10", new PressureRange(0.0, 10.0, PressureUnit.psi), PressureType.Differential) },
    { 26, new PressureSensorRangeCodeInfo("PSID: 0 to 30", new PressureRange(0.0, 30.0, PressureUnit.psi), PressureType.Differential) },
    { 27, new PressureSensorRangeCodeInfo("PSID: 0 to 50", new PressureRange(0.0, 50.0, PressureUnit.psi), PressureType.Differential) },
    { 28, new PressureSensorRangeCodeInfo("PSID: 0 to 100", new PressureRange(0.0, 100.0, PressureUnit.psi), PressureType.Differential) },
    { 29, new PressureSensorRangeCodeInfo("PSIA: 2.5 to 100", new PressureRange(2.5, 100.0, PressureUnit.psi), PressureType.Absolute) },
    { 30, new PressureSensorRangeCodeInfo("PSIA: 25 to 250", new PressureRange(25.0, 250.0, PressureUnit.psi), PressureType.Absolute) },
    { 31, new PressureSensorRangeCodeInfo("PSIA: 2.5 to 50", new PressureRange(2.5, 50.0, PressureUnit.psi), PressureType.Absolute) },
    { 32, new PressureSensorRangeCodeInfo("PSIA: 25 to 500", new PressureRange(25.0, 500.0, PressureUnit.psi), PressureType.Absolute) },
    { 33, new PressureSensorRangeCodeInfo("PSIA: 25 to 750", new PressureRange(25.0, 750.0, PressureUnit.psi), PressureType.Absolute) },
    { 34, new PressureSensorRangeCodeInfo("PSIA: 2.5 to 30", new PressureRange(2.5, 30.0, PressureUnit.psi), PressureType.Absolute) },
    { 35, new PressureSensorRangeCodeInfo("PSIA: 2.5 to 15", new PressureRange(2.5, 15.0, PressureUnit.psi), PressureType.Absolute) },
    { 36, new PressureSensorRangeCodeInfo("PSID: 0 to 125", new PressureRange(0.0, 125.0, PressureUnit.psi), PressureType.Differential) },
    { 37, new PressureSensorRangeCodeInfo("PSID: -12 to 35", new PressureRange(-12.0, 35.0, PressureUnit.psi), PressureType.Differential) },
    { 38, new PressureSensorRangeCodeInfo("PSID: 0 to 150", new PressureRange(0.0, 150.0, PressureUnit.psi), PressureType.Differential) },
    { 39, new PressureSensorRangeCodeInfo("PSID: 0 to 200", new PressureRange(0.0, 200.0, PressureUnit.psi), PressureType.Differential) },
    { 40, new PressureSensorRangeCodeInfo("PSID: -12 to 22", new PressureRange(-12.0, 22.0, PressureUnit.psi), PressureType.Differential) },
    { 41, new PressureSensorRangeCodeInfo("PSID: -12 to 60", new PressureRange(-12.0, 60.0, PressureUnit.psi), PressureType.Differential) },
    { 42, new PressureSensorRangeCodeInfo("PSID: 0 to 375", new PressureRange(0.0, 375.0, PressureUnit.psi), PressureType.Differential) },
    { 43, new PressureSensorRangeCodeInfo("PSID: 0 to 150", new PressureRange(0.0, 150.0, PressureUnit.psi), PressureType.Differential) },
    { 44, new PressureSensorRangeCodeInfo("PSID: 0 to 75", new PressureRange(0.0, 75.0, PressureUnit.psi), PressureType.Differential) },
    { 45, new PressureSensorRangeCodeInfo("PSID: 0 to 150", new PressureRange(0.0, 150.0, PressureUnit.psi), PressureType.Differential) },
    { 46, new PressureSensorRangeCodeInfo("PSID: 0 to 650", new PressureRange(0.0, 650.0, PressureUnit.psi), PressureType.Differential) },
    { 47, new PressureSensorRangeCodeInfo("PSID: 0 to 850", new PressureRange(0.0, 850.0, PressureUnit.psi), PressureType.Differential) },
    { 48, new PressureSensorRangeCodeInfo("PSIA: 25 to 150", new PressureRange(25.0, 150.0, PressureUnit.psi), PressureType.Absolute) },
    { 49, new PressureSensorRangeCodeInfo("PSIA: 50 to 750", new PressureRange(50.0, 750.0, PressureUnit.psi), PressureType.Absolute) },
    { 50, new PressureSensorRangeCodeInfo("PSIA: 2.5 to 75", new PressureRange(2.5, 75.0, PressureUnit.psi), PressureType.Absolute) },
    { 51, new PressureSensorRangeCodeInfo("PSID: -1.2 to 1.2", new PressureRange(-1.2, 1.2, PressureUnit.psi), PressureType.Differential) },
    { 52, new PressureSensorRangeCodeInfo("PSID: 0 to 1000", new PressureRange(0.0, 1000.0, PressureUnit.psi), PressureType.Differential) },
    { 53, new PressureSensorRangeCodeInfo("PSIA: 0 to 1000", new PressureRange(0.0, 1000.0, PressureUnit.psi), PressureType.Absolute) },
    { 54, new PressureSensorRangeCodeInfo("PSID: 0 to 1500", new PressureRange(0.0, 1500.0, PressureUnit.psi), PressureType.Differential) },
    { 55, new PressureSensorRangeCodeInfo("PSIA: 0 to 1500", new PressureRange(0.0, 1500.0, PressureUnit.psi), PressureType.Absolute) },
    { 56, new PressureSensorRangeCodeInfo("PSID: 0 to 3000", new PressureRange(0.0, 3000.0, PressureUnit.psi), PressureType.Differential) },
    { 57, new PressureSensorRangeCodeInfo("PSIA: 0 to 3000", new PressureRange(0.0, 3000.0, PressureUnit.psi), PressureType.Absolute) },
    { 58, new PressureSensorRangeCodeInfo("PSID: 0 to 5000", new PressureRange(0.0, 5000.0, PressureUnit.psi), PressureType.Differential) },
    { 59, new PressureSensorRangeCodeInfo("PSIA: 0 to 5000", new PressureRange(0.0, 5000.0, PressureUnit.psi), PressureType.Absolute) },
    { 60, new PressureSensorRangeCodeInfo("PSID: 0 to 10000", new PressureRange(0.0, 10000.0, PressureUnit.psi), PressureType.Differential) },
    { 61, new PressureSensorRangeCodeInfo("PSIA: 0 to 10000", new PressureRange(0.0, 10000.0, PressureUnit.psi), PressureType.Absolute) },

    // 预留编码
    { 62, new PressureSensorRangeCodeInfo("Reserved",PressureRange.Empty, PressureType.Unknown) },
    { 63, new PressureSensorRangeCodeInfo("Reserved",PressureRange.Empty, PressureType.Unknown) },
    { 64, new PressureSensorRangeCodeInfo("Reserved", PressureRange.Empty,PressureType.Unknown) },

    // 北方和西南传感器
    { 65, new PressureSensorRangeCodeInfo("PSID: -7 to 0", new PressureRange(-7.0, 0.0, PressureUnit.psi), PressureType.Differential) },
    { 66, new PressureSensorRangeCodeInfo("PSID: -10 to 0", new PressureRange(-10.0, 0.0, PressureUnit.psi), PressureType.Differential) },
    { 67, new PressureSensorRangeCodeInfo("PSID: -0.36 to 0", new PressureRange(-0.36, 0.0, PressureUnit.psi), PressureType.Differential) },
    { 68, new PressureSensorRangeCodeInfo("PSID: -5 to 0", new PressureRange(-5.0, 0.0, PressureUnit.psi), PressureType.Differential) },
    { 69, new PressureSensorRangeCodeInfo("PSID: -1 to 0", new PressureRange(-1.0, 0.0, PressureUnit.psi), PressureType.Differential) },
    { 70, new PressureSensorRangeCodeInfo("PSID: 0 to 120", new PressureRange(0.0, 120.0, PressureUnit.psi), PressureType.Differential) },
    { 71, new PressureSensorRangeCodeInfo("PSID: 0 to 320", new PressureRange(0.0, 320.0, PressureUnit.psi), PressureType.Differential) },
    { 72, new PressureSensorRangeCodeInfo("PSID: 0 to 650", new PressureRange(0.0, 650.0, PressureUnit.psi), PressureType.Differential) },
    { 73, new PressureSensorRangeCodeInfo("PSID: 0 to 15", new PressureRange(0.0, 15.0, PressureUnit.psi), PressureType.Differential) },
    { 74, new PressureSensorRangeCodeInfo("PSID: -12 to 50", new PressureRange(-12.0, 50.0, PressureUnit.psi), PressureType.Differential) },
    { 75, new PressureSensorRangeCodeInfo("PSID: 0 to 1100", new PressureRange(0.0, 1100.0, PressureUnit.psi), PressureType.Differential) }
};
        #endregion

        private bool ParseVersion(string[] returnValue, out string result)
        {
            result = string.Empty;

            // Only the first reply line is used. An empty array or empty line fails with an empty
            // result.
            if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                return false;

            string data = FilterPrintableCharacters(returnValue[0]);

            // The filtered line must be entirely hex digits. Anything else, including leading or
            // trailing spaces left after filtering, makes the parse fail.
            if (!string.IsNullOrEmpty(data) && IsHexadecimal(data))
            {
                int decimalValue = Convert.ToInt32(data, 16);
                // The hex value is read as hundredths. Example: "0105" is 261, giving 2.61. The
                // string is formatted with the current culture, so the decimal separator can vary.
                result = ((double)decimalValue / 100).ToString();
                return true;
            }

            return false;
        }

        private bool ParsePressureRange(string[] returnValue, out PressureRange result)
        {
            result = new PressureRange();

            if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                return false;

            // Unlike ParseVersion, the line is trimmed before filtering, so surrounding whitespace
            // does not stop the hex check.
            string data = FilterPrintableCharacters(returnValue[0].Trim());
            if (!string.IsNullOrEmpty(data) && IsHexadecimal(data))
            {
                int decimalValue = Convert.ToInt32(data, 16);
                // Direct lookup first. Example: "0A" is 10, which maps to 0 to 100 psi
                // differential.
                if (_PressureSensorRangeCodes.ContainsKey(decimalValue))
                {
                    result = _PressureSensorRangeCodes[decimalValue].Range;
                    return true;
                }
                else if (decimalValue % 1000 == 0 && _PressureSensorRangeCodes.ContainsKey(decimalValue / 1000))
                {
                    result = _PressureSensorRangeCodes[decimalValue / 1000].Range;
                    return true;
                }
            }

            return false;
        }

        private bool ParseEUTransferScaler(string[] returnValue, out Double result)
        {
            // NaN is the value left in result on failure, matching the field's "not yet read"
            // marker.
            result = Double.NaN;

            if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                return false;

            string data = FilterPrintableCharacters(returnValue[0]);
            // The whole trimmed line must be a single number. On success it is the value cached as
            // the pressure divisor.
            if (iAnalyzer.ICStringToDouble(data.Trim(), out result))
                return true;

            return false;
        }

        private bool ParsePointCalResult(string[] returnValue, out List<Pressure> result)
        {
            result = new List<Pressure>();

            if (returnValue.Length == 0 || string.IsNullOrEmpty(returnValue[0]))
                return false;

            string data = FilterPrintableCharacters(returnValue[0]);

            List<double> doubleValues = ExtractDoubles(data.Split(' '));
            // No fixed count is required here, unlike ZeroCal and FullSpanCal. Any reply
            // containing at least one number succeeds.
            if (doubleValues != null && doubleValues.Count > 0)
            {
                // 通道和通道值对应关系全反过来了。 comma
                foreach (var channelVal in doubleValues)
                {
                    // Values are wrapped as psi as-is, without division by the EU scaler.
                    result.Add(new Pressure(channelVal, PressureUnit.psi));
                }
                // Reversed so the list runs opposite to reply order, the same convention the other
                // multi-value parsers use.
                result.Reverse();

                return true;
            }

            return false;
        }
    }
}
