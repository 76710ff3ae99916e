/*
 * Drives a device that takes text commands ending in CR LF over a network or serial link, and
 * answers identity and per-channel reading queries. Every constructor hands its transport settings
 * to the base class and then calls ConstructDefaultInfo, which sets the name, the call policy and
 * the terminator that later commands use. IsExist builds on IDN, and IDN, IsExist and
 * GetTemperature all use HasCommError to spot empty or "command error" replies. GetTemperature
 * clamps the channel to 1 or 2, sends a FETC? query and parses the reply into a Temperature.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;
using Selbera.Domain;

namespace Selbera.Comm.Devices.TORRANIA3800
{
    /// <summary>
    /// 推拉力机设备类。
    /// </summary>
    public class TORRANIA3800 : SCPIBaseDevice
    {
        #region 构造函数

        /// <summary>
        /// 创建温湿度度记录仪设备（网口通讯）。
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public TORRANIA3800(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends here, so every instance gets the same defaults whatever
            // transport it uses.
            ConstructDefaultInfo();
        }

        public TORRANIA3800(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 创建温湿度度记录仪设备（串口通讯）。
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public TORRANIA3800(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with fixed settings of 9600 baud, 8 data bits, one stop bit and no
        /// parity.
        /// </summary>
        public TORRANIA3800(string serialPortName)
            : base(
                serialPortName,
                new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None)
            )
        {
            ConstructDefaultInfo();
        }

        public TORRANIA3800(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        #endregion

        #region 操作命令

        /// <summary>
        /// IDN and GetTemperature read CmdPostfixs each time they build a command, so changing it
        /// changes the terminator of every request.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            Name = "TORRANIA3800";
            SN = string.Empty;
            Tag = new object();

            // The three values go to iPolicy as given.
            Policy = new iPolicy(2000, 500, 3);
            CmdPostfixs = new char[] { '\r', '\n' };
        }

        /// <summary>
        /// 检查设备是否存在。
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // The device counts as present only when IDN succeeds and its cleaned text is
            // non-empty and holds no command error.
            iResponse<string> response = IDN();
            if (response.IsCorrect)
            {
                string resultString = response.Result;
                // IDN has already stripped null characters and whitespace, so a reply made only of
                // those is empty here and rejected.
                if (HasCommError(resultString)) return false;
                if (string.IsNullOrEmpty(resultString)) return false;
                if (resultString.Contains(@"Command Error")) return false;

                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取设备的标识符信息。
        /// </summary>
        /// <returns></returns>
        public override iResponse<string> IDN()
        {
            // The query is encoded with the connection's own encoding.
            iResult result = Execute(new iSCPICommand(
                    CmdPostfixs, CommInstance.Settings.Encoding, "*IDN?"
                )
            );
            if (result.IsCorrect)
            {
                //此处处理一下结果
                if (HasCommError(result.GetResultString())) return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault2001);

                // Null characters are removed and the text trimmed, so a reply of "ABC,1.0\0\r\n"
                // becomes "ABC,1.0".
                return new iResponse<string>(new List<iResult>() { result }, result.GetResultString().Replace("\0", "").Trim());
            }
            // A failed Execute gives Fault0000, while an error reply from the device gives
            // Fault2001.
            return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// Null or empty text counts as an error, and the match ignores case, so "COMMAND ERROR"
        /// returns true.
        /// </summary>
        public bool HasCommError(string resultString)
        {
            if (string.IsNullOrEmpty(resultString)) return true;
            return resultString.ToLower().Contains(@"command error");
        }

        #endregion

        #region 产品属性

        /// <summary>
        /// 获取温湿度设备是否多通道的。
        /// 推拉力机是多通道的。
        /// </summary>
        public bool IsMultiChannel
        {
            // Always true, whatever the connection state.
            get { return true; }
        }

        #endregion

        #region 数据获取

        /// <summary>
        /// 获取温度数据。
        /// </summary>
        /// <param name="channelNo">有效范围是1至2，通过<see cref="ChannelNoFiltration(int)">通道校正</see>是不会导致失败的。</param>
        /// <returns></returns>
        public iResponse<Domain.Thermology.Temperature> GetTemperature(int channelNo)
        {
            Temperature temp = Temperature.Empty;
            iResult result = new iResult();

            // Clamping means any integer gives a valid query: 0 becomes 1 and 5 becomes 2.
            channelNo = ChannelNoFiltration(channelNo);

            // For channel 2 the command text is "FETC? (@2)", followed by CR LF.
            result = Execute(
                new iSCPICommand(CmdPostfixs, CommInstance.Settings.Encoding, string.Format("FETC? (@{0})", channelNo))
            );
            if (result.IsCorrect)
            {
                string resultString = result.GetResultString();

                if (!HasCommError(resultString))
                {
                    double tempValue;
                    // A reply that is not an error but cannot be parsed falls through to
                    // Fault0000, the same code as a transport failure.
                    if (iAnalyzer.ICStringToDouble(resultString, out tempValue))
                    {
                        temp = new Temperature(tempValue, Unit.Parse(1001));

                        return new iResponse<Temperature>(new List<iResult>() { result }, temp);
                    }
                }
                else
                {
                    return new iResponse<Temperature>(new List<iResult>() { result }, iErrorCode.Fault2001);
                }
            }

            // Reached when Execute failed or the reply could not be parsed as a number.
            return new iResponse<Temperature>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 通过通道校正来强制返回有效的通道参数。
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        private int ChannelNoFiltration(int channelNo)
        {
            // Values below 1 become 1 and values above 2 become 2, so the result is always 1 or 2.
            if (channelNo < 1) channelNo = 1;
            else if (channelNo > 2) channelNo = 2;
            return channelNo;
        }

        #endregion
    }
}
