/*
 * Drives a wireless gateway host and the measuring devices bound to it over a colon-separated text
 * protocol, built on ConSTBaseDevice's Execute and AnalyseResult. Host commands are "RFD:nnn"
 * strings ending in CR LF, and their replies are cleaned and split directly here. Device queries
 * go through Execute with a read or write mark and are checked by AnalyseResult against the
 * current MAC. Most synchronous calls raise IsSending during the exchange, retry RetryCount extra
 * times with RetryTimeSpan pauses, and return every raw iResult they collected. A second,
 * asynchronous path queues per-address commands in commandList, sends them with Send, and lets
 * _DataReceived turn incoming lines into DeviceAddressList updates or receiveList entries, which
 * the *_Receive methods search by MAC and mark.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Selbera.Comm.Core;
using Selbera.Comm.Data.DPGW;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Commander.ConST;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Every public operation returns an iResponse built from the list of raw iResult objects of
    /// all its attempts, so a caller can inspect each exchange even when the final outcome is a
    /// failure code.
    /// </summary>
    [Serializable]
    public class DPGW_Wireless : ConSTBaseDevice
    {
        #region 构造
        /// <summary>
        /// Every constructor passes its transport arguments to the base class and then calls
        /// ConstructDefaultInfo, so the default settings, name and line postfix are set the same
        /// way whichever transport is chosen.
        /// </summary>
        public DPGW_Wireless(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { ConstructDefaultInfo(); }
        public DPGW_Wireless(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { ConstructDefaultInfo(); }
        public DPGW_Wireless(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { ConstructDefaultInfo(); }
        /// <summary>
        /// The serial-only constructor supplies 9600 baud, 8 data bits, two stop bits and no
        /// parity, which are the same values ConstructDefaultInfo then registers as the device
        /// defaults.
        /// </summary>
        public DPGW_Wireless(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        { ConstructDefaultInfo(); }
        public DPGW_Wireless(ushort vid, ushort pid)
            : base(vid, pid)
        { ConstructDefaultInfo(); }
        public DPGW_Wireless(CommSettings settings)
            : base(settings)
        { ConstructDefaultInfo(); }
        public DPGW_Wireless(ICommClient commInstance)
            : base(commInstance)
        { ConstructDefaultInfo(); }

        /// <summary>
        /// Runs after the base constructor, so anything the base set for Name, CmdPostfixs or the
        /// default settings is replaced by the values assigned here.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            this.Name = "DPGW_Wireless";
            // CmdPostfixs is handed to every iTextCommand that carries an RFD host command, so
            // those commands are built with carriage return and line feed as their terminator.
            this.CmdPostfixs = new char[] { '\r', '\n' };
        }
        #endregion

        #region 变量
        /// <summary>
        /// Raised by the synchronous methods while they call Execute; _DataReceived checks it and
        /// stands aside, so bytes meant for a synchronous reply are not pulled into the
        /// asynchronous buffer.
        /// </summary>
        private bool _isSending = false;
        /// <summary>
        /// Guards only the read of IsSending; the setter assigns the field without taking this
        /// lock.
        /// </summary>
        private object _lockSendCmd = new object();
        private string _MAC = string.Empty;
        /// <summary>
        /// MAC identifies which bound device this instance talks to: it is passed to every
        /// AnalyseResult call and matched by substring in every *_Receive method.
        /// </summary>
        public string MAC
        {
            get { return _MAC; }
            set
            {
                // Setting the MAC also sets Prefix; for example "1A2B" gives the Prefix "1A2B:",
                // while null or an empty string is copied to Prefix unchanged, with no colon
                // added.
                if (string.IsNullOrEmpty(value))
                    Prefix = value;
                else
                    Prefix = value + ":";

                _MAC = value;
            }
        }

        /// <summary>
        /// 设置设备的MAC地址
        /// </summary>
        public iResponse SetMac(string mac)
        {
            // Only stores the address through the MAC setter; nothing is sent to the host, and the
            // returned response holds no iResult.
            MAC = mac;
            return new iResponse();
        }

        /// <summary>
        /// Reset to empty whenever _DataReceived finds IsSending raised, so a partial line is not
        /// carried across a synchronous exchange.
        /// </summary>
        private string MemoryStr = string.Empty;//存储这次没有接收完整的消息

        /// <summary>
        /// Read under _lockSendCmd by _DataReceived, which may run on the communication layer's
        /// receive path while a synchronous method is writing it.
        /// </summary>
        private bool IsSending
        {
            get
            {
                lock (_lockSendCmd)
                {
                    return _isSending;
                }
            }
            set { _isSending = value; }
        }

        /// <summary>
        /// Maps a device address (with any "0x" removed) to the text taken from the device line;
        /// GetDeviceList stores one field of the line, _DataReceived another. The *_Send methods
        /// read only its keys.
        /// </summary>
        private Dictionary<string, string> _deviceAddressList = new Dictionary<string, string>();
        /// <summary>
        /// 设备列表，对应主机链接的设备地址
        /// </summary>
        public Dictionary<string, string> DeviceAddressList
        {
            get { return _deviceAddressList; }
            private set { _deviceAddressList = value; }
        }

        /// <summary>
        /// Commands queued by the *_Send methods; duplicates are rejected by string comparison
        /// before adding, and Send transmits the whole list in order.
        /// </summary>
        private List<string> commandList = new List<string>();
        /// <summary>
        /// Lines from the device that _DataReceived did not treat as master or device-list lines,
        /// each stamped with the local time it was received; the *_Receive methods search it.
        /// </summary>
        private List<ReceiveData> receiveList = new List<ReceiveData>();
        #endregion

        #region 主机自身操作

        /// <summary>
        /// 获得主机信道
        /// 耗时一次,<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>主机信道</returns>
        public iResponse<int> GetChannel()
        {
            // Every attempt's raw result is kept here, including the failed ones, and all of them
            // are handed to the returned response.
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Attempt counter: the loop breaks once i exceeds RetryCount, so RetryCount 2 gives
            // three attempts with a RetryTimeSpan pause after the first and second only.
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(new iTextCommand("RFD:008", CmdPostfixs), new iPolicy(
                    500/*open*/, 50/*read*/,
                    3, Policy.Eof));
                responses.Add(response);
                IsSending = false;
                // NUL, CR and LF are stripped before splitting, so terminators do not end up
                // inside the last field; the channel is then read from the fifth colon-separated
                // field.
                string[] result = response.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                // A reply such as "a:b:c:d:11" has five fields and yields channel 11; fewer fields
                // give Fault2001, and a non-numeric fifth field gives Fault3001. Either way, the
                // loop retries.
                if (result.Length >= 5)
                {
                    int channel;
                    if (int.TryParse(result[4], out channel))
                        return new iResponse<int>(responses, channel);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                    errorCode = iErrorCode.Fault2001;
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Reached only after the last attempt failed; the error code is the one from that last
            // attempt and the channel is -1.
            return new iResponse<int>(responses, errorCode, -1);
        }

        /// <summary>
        /// 设置主机信道
        /// 耗时一次,<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <param name="channel">信道</param>
        /// <returns></returns>
        public iResponse SetChannel(int channel)
        {
            // Follows the same retry pattern as GetChannel, but success is judged only by an OK in
            // the third reply field.
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The channel is padded to at least two digits before it is placed in the command,
                // so 5 is sent as "RFD:001:05:1" and 123 as "RFD:001:123:1"; the format item's
                // "00" has no effect on an already converted string.
                iResult response = Execute(new iTextCommand("RFD:001:" + string.Format("{0:00}", channel.ToString().PadLeft(2, '0')) + ":1", CmdPostfixs), new iPolicy(
                    500/*open*/, 50/*read*/,
                    3, Policy.Eof));
                responses.Add(response);
                IsSending = false;
                string[] result = response.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                // Fewer than three fields gives Fault2001; a third field without OK gives
                // Fault3002. Both cases retry until the attempts are used up.
                if (result.Length >= 3)
                {
                    if (result[2].Contains("OK"))
                        return new iResponse(responses);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                else
                    errorCode = iErrorCode.Fault2001;
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 取消绑定设备
        /// 关闭主机的请求MAC模式，设备端请调节设备电源，以实现再次绑定；
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <param name="isOpen">是否打开,true为打开，false为关闭</param>
        public iResponse SetMACEnable(bool isOpen)
        {
            // Uses the same send, clean, split and retry sequence as SetChannel, and differs only
            // in the command.
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The flag is sent as a single digit after "RFD:006:", 1 for true and 0 for false.
                iResult response = Execute(new iTextCommand("RFD:006:" + (isOpen ? "1" : "0"), CmdPostfixs), new iPolicy(
                    500/*open*/, 50/*read*/,
                    3, Policy.Eof));
                responses.Add(response);
                IsSending = false;
                string[] result = response.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                if (result.Length >= 3)
                {
                    if (result[2].Contains("OK"))
                        return new iResponse(responses);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                else
                    errorCode = iErrorCode.Fault2001;
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        #region 无线部分
        /// <summary>
        /// 获得主机目前的网络状态
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>主机当前的网络状态<see cref="NetworkState"/>，遇到错误返回<see cref="NetworkState.UnKnown"/></returns>
        public iResponse<NetworkState> GetNetworkState()
        {
            // The host's network state is read with "RFD:010" and the third reply field is mapped
            // to NetworkState.
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(new iTextCommand("RFD:010", CmdPostfixs), new iPolicy(
                    500/*open*/, 50/*read*/,
                    3, Policy.Eof));
                responses.Add(response);
                IsSending = false;
                string[] result = response.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
                if (result.Length >= 3)
                {
                    // The field is trimmed and compared exactly, so the case must match; any text
                    // outside the ten listed names gives Fault3001 and another attempt rather than
                    // an immediate failure.
                    switch (result[2].Trim())
                    {
                        case "NETWORK_STATE_NULL":
                            return new iResponse<NetworkState>(responses, NetworkState.NULL);
                        case "NETWORK_STATE_START_NET":
                            return new iResponse<NetworkState>(responses, NetworkState.START_NET);
                        case "NETWORK_STATE_INIT":
                            return new iResponse<NetworkState>(responses, NetworkState.INIT);
                        case "NETWORK_STATE_CLEAR_OPT":
                            return new iResponse<NetworkState>(responses, NetworkState.CLEAR_OPT);
                        case "NETWORK_STATE_JOINING":
                            return new iResponse<NetworkState>(responses, NetworkState.JOINING);
                        case "NETWORK_STATE_JOINED":
                            return new iResponse<NetworkState>(responses, NetworkState.JOINED);
                        case "NETWORK_STATE_JOINFAIL":
                            return new iResponse<NetworkState>(responses, NetworkState.JOINFAIL);
                        case "NETWORK_STATE_OFFLINE":
                            return new iResponse<NetworkState>(responses, NetworkState.OFFLINE);
                        case "NETWORK_STATE_ERROR":
                            return new iResponse<NetworkState>(responses, NetworkState.ERROR);
                        case "NETWORK_STATE_PANID_CONFLICK":
                            return new iResponse<NetworkState>(responses, NetworkState.PANID_CONFLICK);
                        default:
                            errorCode = iErrorCode.Fault3001;
                            break;
                    }
                }
                else
                    errorCode = iErrorCode.Fault2001;
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // After the attempts run out, UnKnown is returned together with the last error code;
            // NULL and ERROR are returned only when the host reports them.
            return new iResponse<NetworkState>(responses, errorCode, NetworkState.UnKnown);
        }

        /// <summary>
        /// 判断是否连接成功
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// 通过判定<see cref="GetNetworkState"/>为<see cref="NetworkState.JOINED"/>即为连接成功；失败则为连接断开
        /// </summary>
        /// <returns>主机当前的网络状态<see cref="NetworkState"/>，遇到错误返回<see cref="NetworkState.UnKnown"/></returns>
        public iResponse<bool> GetNetworkSuccess()
        {
            // Costs exactly what GetNetworkState costs, retries included, since it only
            // reinterprets that result.
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            iResponse<NetworkState> r = GetNetworkState();
            // The raw results from GetNetworkState are copied in, so this response shows every
            // attempt made underneath.
            responses.AddRange(r.Content);
            if (r.IsCorrect)
            {
                // Only JOINED counts as success; any other correctly read state, for example
                // JOINING, is a correct response whose value is false.
                if (r.Result == NetworkState.JOINED)
                    return new iResponse<bool>(responses, true);
                else
                    return new iResponse<bool>(responses, false);
            }
            else
            {
                errorCode = r.ErrorCode;
                return new iResponse<bool>(responses, errorCode, false);
            }
        }

        /// <summary>
        /// 判断信道是否冲突
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// 通过判定<see cref="GetNetworkState"/>为<see cref="NetworkState.PANID_CONFLICK"/>为冲突；其他均表示不冲突
        /// </summary>
        /// <returns>true为信道冲突，false为不冲突，遇到错误返回false</returns>
        public iResponse<bool> GetChannelConflict()
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Same delegation as GetNetworkSuccess; a correct reply of any state other than
            // PANID_CONFLICK yields false, and a failed read yields false with the underlying
            // error code.
            iResponse<NetworkState> r = GetNetworkState();
            responses.AddRange(r.Content);
            if (r.IsCorrect)
            {
                if (r.Result == NetworkState.PANID_CONFLICK)
                    return new iResponse<bool>(responses, true);
                else
                    return new iResponse<bool>(responses, false);
            }
            else
            {
                errorCode = r.ErrorCode;
                return new iResponse<bool>(responses, errorCode, false);
            }
        }

        /// <summary>
        /// 更新主机目前链接的子设备
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/> 
        /// 更新DeviceAddressList<see cref="DeviceAddressList"/>
        /// </summary>
        /// <returns>子设备的数量（-1为出错），子设备的地址列表更新到DeviceAddressList<see cref="DeviceAddressList"/></returns>
        public iResponse<int> GetDeviceList()
        {
            // Requests the host's list of bound devices with "RFD:004" and rebuilds
            // DeviceAddressList from the reply.
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(new iTextCommand("RFD:004", CmdPostfixs), new iPolicy(
                    500/*open*/, 50/*read*/,
                    3, Policy.Eof));
                responses.Add(response);
                IsSending = false;
                // CR LF pairs become separators, so each reply line becomes one entry in result;
                // NUL characters are removed first so they do not stick to a field.
                string[] result = response.GetResultString().Replace("\0", "").Replace("\r\n", "|").Split('|');
                // The first line must contain MASTER in any case, otherwise the reply is not taken
                // as a device list; that gives Fault3002 and another attempt, and the existing
                // DeviceAddressList is left untouched.
                if (result[0].ToUpper().Contains("MASTER"))
                {//是设备列表
                    // The list is cleared only once a MASTER reply has arrived, so a failed
                    // request does not wipe addresses found earlier.
                    DeviceAddressList.Clear();
                    int count = 0;
                    foreach (string r in result)
                    {
                        if (r.ToUpper().Contains("DEVICE"))
                        {//过滤设备
                            string[] items = r.Split(':');
                            if (items.Length >= 6)
                            {//长度过滤
                                // A line needs at least six fields and the exact text "01" in
                                // field 4; other DEVICE lines are skipped and not counted.
                                if (items[4].Equals("01"))
                                {//只是输出设备地址列表
                                    // For a line "x:y:0x1A2B:z:01:w" the key becomes "1A2B" and
                                    // the value "y"; a second line with the same address makes
                                    // Dictionary.Add throw ArgumentException.
                                    string ad = items[2].Replace("0x", "");
                                    DeviceAddressList.Add(ad, items[1]);
                                    count++;
                                }
                            }
                        }
                    }
                    // The count is the number of entries added, which equals
                    // DeviceAddressList.Count after a successful call; a MASTER reply listing no
                    // matching device returns 0 as a correct response.
                    return new iResponse<int>(responses, count);
                }
                errorCode = iErrorCode.Fault3002;
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // -1 marks failure only after every attempt got a reply without MASTER.
            return new iResponse<int>(responses, errorCode, -1);
        }

        /// <summary>
        /// 如果主机是USB<see cref="Thermology.OMG1.OMG1_USB"/>时才可以成功，无线中无该操作
        /// 获得主机的版本
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>主机的版本号，错误时返回string.Empty</returns>
        public iResponse<string> GetMasterVersion()
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // "RFD:900" is also what IsExist sends to decide whether the host answers at all.
                iResult response = Execute(new iTextCommand("RFD:900", CmdPostfixs), new iPolicy(
                    500/*open*/, 50/*read*/,
                    3, Policy.Eof));
                responses.Add(response);
                IsSending = false;
                string result = response.GetResultString();
                // The reply is tested for the substring WMD without cleaning, and on success the
                // whole raw reply, terminators included, is returned as the version.
                if (result.Contains("WMD"))
                {
                    return new iResponse<string>(responses, result);
                }
                errorCode = iErrorCode.Fault2005;
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(responses, errorCode, string.Empty);
        }

        /// <summary>
        /// 仅DP--GW--USB有效
        /// 把主机配置成USB，配置完成后可以作为初始参考设备使用
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>成功或者失败</returns>
        public iResponse<bool> SetMasterToUsbDevice()
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // A reply containing OK anywhere counts as success; any other reply gives
                // Fault2005 and another attempt.
                iResult response = Execute(new iTextCommand("RFD:999", CmdPostfixs), new iPolicy(
                    500/*open*/, 50/*read*/,
                    3, Policy.Eof));
                responses.Add(response);
                IsSending = false;
                string result = response.GetResultString();
                if (result.Contains("OK"))
                {
                    return new iResponse<bool>(responses, true);
                }
                errorCode = iErrorCode.Fault2005;
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(responses, errorCode, false);
        }
        #endregion
        #endregion

        #region 测量设备操作
        /// <summary>
        /// 获得仪器的版本
        /// 调用<see cref="GetVersion"/>后将结果转成<see cref="iVersion"/>
        /// 并延时判断结果是否属于该设备应有结果，是则返回，否为故障2001<see cref="iErrorCode.Fault2001"/>
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>仪器的版本</returns>
        public iResponse<iVersion> GetiVersion()
        {
            string mark = "OVER";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // Reads the OVER mark from the device selected by MAC; parsing and device error
                // codes are left to the base AnalyseResult.
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    // The version text is converted to iVersion, and only a prefix containing DPG1
                    // in any case is accepted as this kind of device.
                    iVersion iv = iAnalyzer.SELVENOVersionToiVersion(result);
                    if (isDPGW(iv.Prefix))
                        return new iResponse<iVersion>(responses, iv);
                    else
                        return new iResponse<iVersion>(responses, iErrorCode.Fault3001, iv);
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // iVersion.Empty comes back only when AnalyseResult rejected every attempt, with that
            // last attempt's error code.
            return new iResponse<iVersion>(responses, errorCode, iVersion.Empty);
        }

        /// <summary>
        /// 获得仪器的版本
        /// 获得的d9版本应该单独检测，不能为d9、先判断前4位是否为DPG1
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>仪器的版本，ERROR表示出错了</returns>
        public iResponse<string> GetVersion()
        {
            string mark = "OVER";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                // Returns the OVER value as text without the DPG1 check that GetiVersion applies.
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                    return new iResponse<string>(responses, result);
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(responses, errorCode, string.Empty);
        }

        /// <summary>
        /// 读取仪器类型，是OMD14<see cref="Data.Common.PressureUnitType.OMD14"/>还是OMD15<see cref="Data.Common.PressureUnitType.OMD15"/>，验收设备类型一致才继续
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>失败返回string.Empty</returns>
        public iResponse<string> GetDevType()
        {
            string mark = "OTYPE";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                // On success the type string is returned as is; GetName copies it into Name.
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                    return new iResponse<string>(responses, result);
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Unlike GetVersion, the failure value is whatever AnalyseResult left in result on the
            // last attempt, which stays empty only if AnalyseResult did not set it.
            return new iResponse<string>(responses, errorCode, result);
        }

        /// <summary>
        /// 设置设备类型
        /// </summary>
        public iResponse SetDevType(string type)
        {
            string mark = "OTYPE";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The fixed argument "724" is sent ahead of the type string on every attempt.
                iResult response = Execute(RWMark.Write, mark, "724", type);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    // A reply that AnalyseResult accepts still needs OK in its result text;
                    // otherwise Fault3002 is recorded and the write is retried.
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 获得仪器的出厂编号
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>出厂编号</returns>
        public iResponse<string> GetCode()
        {
            string mark = "OCODE";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // Reads the OCODE mark; GetSN uses this method and stores the result in SN.
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                    return new iResponse<string>(responses, result);
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(responses, errorCode, result);
        }

        /// <summary>
        /// 设置设备的出厂编号
        /// </summary>
        /// <returns>是否操作成功</returns>
        public iResponse SetCode(string code)
        {
            string mark = "OCODE";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The code string is sent unchanged as the single argument of the OCODE write.
                iResult response = Execute(RWMark.Write, mark, code);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 获得仪器的标记
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>标记</returns>
        public iResponse<string> GetTag(int index)
        {
            string mark = "OTAG";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The index is sent as a decimal string after the OTAG mark, so index 2 reads the
                // third tag according to the SetTag documentation.
                iResult response = Execute(RWMark.Read, mark, index.ToString());
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                    return new iResponse<string>(responses, result);
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(responses, errorCode, result);
        }

        /// <summary>
        /// 设置设备的标记
        /// <param name="index">标记参数：0为标记1，1为标记2，2为标记3，3为标记4，4为标记5</param>
        /// </summary>
        /// <returns>是否设置成功</returns>
        public iResponse SetTag(int index, string tag)
        {
            string mark = "OTAG";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // Index and tag are sent as two separate arguments, and index is not range-checked
                // before sending.
                iResult response = Execute(RWMark.Write, mark, index.ToString(), tag);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 获得设备出品时间的日期
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>设备的出品时间，失败返回<see cref="System.DateTime.MinValue"/></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            string mark = "OPRDA";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            // Kept outside the loop so the failure result is DateTime.MinValue when no reply is
            // accepted, and also after a failed parse, because TryParse sets its out value to
            // MinValue.
            DateTime dateTime = DateTime.MinValue;
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    // Parsed with the current culture's rules, so a reply that parses on one
                    // machine may give Fault3001 on another.
                    if (DateTime.TryParse(result, out dateTime))
                        return new iResponse<DateTime>(responses, dateTime);
                    errorCode = iErrorCode.Fault3001;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<DateTime>(responses, errorCode, dateTime);
        }

        /// <summary>
        /// 设置设备的出品时间的日期
        /// </summary>
        /// <param name="date">设置的出品时间</param>
        /// <returns>设置成功或失败</returns>
        public iResponse SetManufactureDate(DateTime date)
        {
            string mark = "OPRDA";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The date is sent as four-digit year, two-digit month and two-digit day joined by
                // hyphens; the time of day is dropped.
                iResult response = Execute(RWMark.Write, mark, date.ToString("yyyy-MM-dd"));
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 获得通讯信号强度
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>1级（＜-80dbm）/2级（-80~-60dbm）/3级（-60~0dbm）/4级（＞0dbm）</returns>
        public iResponse<int> GetWirelessSignalStrength()
        {
            string mark = "MRFDB";
            List<iResult> responses = new List<iResult>();
            string[] itemized = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            // Starts at 0, and 0 is also what a successful read returns when the reading falls
            // outside all four bands.
            int signalStrength = 0;
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref itemized, ref errorCode, response, MAC, mark, 5, 4, 1))
                {
                    double value;
                    // The first item is parsed as a dBm figure; a parse failure gives Fault3001
                    // and another attempt.
                    if (iAnalyzer.ICStringToDouble(itemized[0], out value))
                    {//-52 dBm
                        // Bands are open at the lower end: -52 gives 4, -70 gives 3, -78 gives 2,
                        // -83 gives 1, while -90 or any value of 0 or more leaves 0.
                        if (value > -86 && value <= -81)
                            signalStrength = 1;
                        else if (value > -81 && value <= -74)
                            signalStrength = 2;
                        else if (value > -74 && value <= -60)
                            signalStrength = 3;
                        else if (value > -60 && value < 0)
                            signalStrength = 4;
                        return new iResponse<int>(responses, signalStrength);
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<int>(responses, errorCode, signalStrength);
        }

        /// <summary>
        /// 获得无线电池能量等级
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>1表示电池电压等级1（刚安装的新电池，1.5V）/2表示电池电压等级3（稍微用过一段时间的电池，＞1.2V）/3表示电池电压等级3（已经用过了很长时间比较旧的电池，＜1.2）</returns>
        public iResponse<int> GetBatteryEnergy()
        {
            string mark = "OBATV";
            List<iResult> responses = new List<iResult>();
            string[] itemized = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            // -1 is both the failure value and, as the comment below notes, the result for low
            // readings; callers must check IsCorrect to tell them apart.
            int energy = -1;
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref itemized, ref errorCode, response, MAC, mark, 5, 4, 1))
                {
                    double value;
                    if (iAnalyzer.ICStringToDouble(itemized[0], out value))
                    {
                        // The raw reading is halved before it is compared. For example, 2.6
                        // becomes 1.3, which is level 2, and 3.0 becomes 1.5, which is level 1. A
                        // reading of 2.0 or less leaves the level at -1, and -1 is still returned
                        // as a success.
                        if (value / 2d > 1 && value / 2 < 1.2)
                            energy = 3;
                        else if (value / 2 >= 1.2 && value / 2d < 1.4)
                            energy = 2;
                        else if (value / 2 >= 1.4)
                            energy = 1;
                        return new iResponse<int>(responses, energy);
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<int>(responses, errorCode, energy);
        }

        /// <summary>
        /// 获得压力量程
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>压力量程</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            string mark = "ORAN";
            List<iResult> responses = new List<iResult>();
            string[] itemized = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            PressureRange range = new PressureRange();
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                // The reply is split into three items: minimum, maximum and unit, as in the
                // example below.
                if (base.AnalyseResult(ref itemized, ref errorCode, response, MAC, mark, 7, 4, 3))
                {//OK:30.0000:120.0000:kPa
                    bool isTrue = true;
                    double min = double.NaN;
                    double max = double.NaN;
                    // Either bound failing to parse marks the range invalid, but parsing of the
                    // unit still goes ahead so the returned range carries whatever was read.
                    if (!iAnalyzer.ICStringToDouble(itemized[0], out min) || !iAnalyzer.ICStringToDouble(itemized[1], out max))
                        isTrue = false;
                    Unit unit = PressureUnit.Parse(itemized[2]);
                    if (unit == PressureUnit.unknown)
                        isTrue = false;
                    // The range is built even when invalid and is returned with Fault3001 if every
                    // attempt ends like this.
                    range = new PressureRange(min, max, unit);
                    if (isTrue)
                        return new iResponse<PressureRange>(responses, range);
                    errorCode = iErrorCode.Fault3001;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(responses, errorCode, range);
        }

        /// <summary>
        /// 获得压力值，带单位
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>success is the value,fail is <see cref="Pressure.Empty"/></returns>
        public iResponse<Pressure> GetPressure()
        {
            string mark = "MRMD";
            List<iResult> responses = new List<iResult>();
            string[] itemized = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            Pressure pressure = new Pressure();
            int i = 0;
            while (true)
            {
                IsSending = true;
                iResult response = Execute(RWMark.Read, mark);
                responses.Add(response);
                IsSending = false;
                // Two items are expected: the value and its unit.
                if (base.AnalyseResult(ref itemized, ref errorCode, response, MAC, mark,6, 4,2))
                {
                    bool isTrue = true;
                    double value = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(itemized[0], out value)) isTrue = false;
                    // The unit is checked with IsUnit before parsing; an unknown unit gives
                    // Fault3001 without building a Pressure.
                    if (PressureUnit.IsUnit(itemized[1]))
                    {
                        // The Pressure is built before isTrue is checked, so after a value parse
                        // failure the last attempt's partly filled Pressure is what the failure
                        // response carries.
                        pressure = new Pressure(value, PressureUnit.Parse(itemized[1]));
                        if (isTrue)
                            return new iResponse<Pressure>(responses, pressure);
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(responses, errorCode, pressure);
        }

        /// <summary>
        /// 压力值清零
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>清零是否成功</returns>
        public iResponse PressureZero()
        {
            string mark = "OZERO";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // A write with no argument; only an accepted reply containing OK counts as
                // success.
                iResult response = Execute(RWMark.Write, mark);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 消除清零
        /// </summary>
        /// <returns></returns>
        public iResponse CancelPressureZero()
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string mark = "MZERO";
            int i = 0;
            while (true)
            {
                // Sends MZERO where PressureZero sends OZERO, and result is re-created empty for
                // each attempt.
                iResult response = Execute(RWMark.Write, mark);
                responses.Add(response);
                string result = string.Empty;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            string mark = "OUNIT";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            string strUnit = string.Empty;
            // The unit must have an entry in UnitIDConverter.UnitStringDictionary; an unknown unit
            // returns Fault4000 at once, with nothing sent and no iResult in the response.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                strUnit = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(responses, iErrorCode.Fault4000);
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The device receives the unit's dictionary text, not the enum name.
                iResult response = Execute(RWMark.Write, mark, strUnit);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 获得温度值，带单位
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>success is the value,fail is <see cref="string.Empty"/></returns>
        public iResponse<string> GetTemperatureC()
        {
            string mark = "OTEMP";
            List<iResult> responses = new List<iResult>();
            string[] itemized = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The read goes out as "OTEMP:0", while AnalyseResult is given only "OTEMP" as the
                // mark.
                iResult response = Execute(RWMark.Read, string.Format("{0}:{1}", mark,"0"));
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref itemized, ref errorCode, response, MAC, mark, 6, 4, 2))
                {//0:32.00
                    double value = 0;
                    // The first item is parsed and formatted back with DoubleToICString, so the
                    // returned text is normalised rather than the raw reply field.
                    if (iAnalyzer.ICStringToDouble(itemized[0], out value))
                    {
                        return new iResponse<string>(responses, iAnalyzer.DoubleToICString(value));
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Failure returns an empty string rather than a partial value.
            return new iResponse<string>(responses, errorCode, "");
        }

        /// <summary>
        /// 压力连续上送功能点
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>是否操作成功</returns>
        public iResponse SetContinuousUpload(OpenCloseState state)
        {
            string mark = "OCONT";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // The state is sent as its enum's integer value.
                iResult response = Execute(RWMark.Write, mark, ((int)state).ToString());
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 无线通信设备键盘禁用操作
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <param name="state">打开或关闭</param>
        /// <returns>指令回馈</returns>
        public iResponse SetKeyboard(OpenCloseState state)
        {
            string mark = "OKEY";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // Open is sent as 0 and every other state as 1.
                iResult response = Execute(RWMark.Write, mark, state == OpenCloseState.Open ? "0" : "1");
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }

        /// <summary>
        /// 复位功能点
        /// 耗时一次，<see cref="DefaultDeviceCommSettings.TimeOut"/>
        /// </summary>
        /// <returns>是否操作成功</returns>
        public iResponse Reset()
        {
            string mark = "ORPP";
            List<iResult> responses = new List<iResult>();
            string result = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int i = 0;
            while (true)
            {
                IsSending = true;
                // Sends ORPP as a write with no argument; success requires OK in the accepted
                // result.
                iResult response = Execute(RWMark.Write, mark);
                responses.Add(response);
                IsSending = false;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }
        #endregion

        #region 异步接收
        /// <summary>
        /// 注册异步接收委托<see cref="_DataReceived"/>
        /// </summary>
        public void RegisterAsyncReceivedHandler()
        {
            // Each call adds another delegate, so registering twice makes _DataReceived run twice
            // per event until it is unregistered as often.
            this.CommInstance.DataReceived += new DataReceivedEventHandler(_DataReceived);
        }

        /// <summary>
        /// 注销异步接收委托<see cref="_DataReceived"/>
        /// </summary>
        public void UnRegisiterAsyncReceivedHandler()
        {
            // Removal works with a new delegate because delegates for the same instance method on
            // the same object compare equal.
            this.CommInstance.DataReceived -= new DataReceivedEventHandler(_DataReceived);
        }

        /// <summary>
        /// 异步接收数据，拼接未接收完整的消息，更新设备列表并缓存设备回复
        /// </summary>
        private void _DataReceived()
        {
            // Nothing is read while the device is disabled, and MemoryStr keeps any partial line
            // for later.
            if (!Enabled) return;
            // While a synchronous command is in progress, the stored fragment is dropped and the
            // incoming bytes are left unread for Execute to collect.
            if (IsSending)
            {
                MemoryStr = string.Empty;
                return;
            }
            StringBuilder builder = new StringBuilder();
            // The fragment left over from the previous call is put in front, so a line split
            // across two reads is joined before parsing.
            if (!string.IsNullOrEmpty(MemoryStr))
                builder.Append(MemoryStr);
            if (this.CommInstance.Available > 0)
            {
                byte[] buffer = null;
                // Read fills buffer and returns a count; the whole buffer is decoded with the
                // connection's encoding whenever the count is positive.
                int count = this.CommInstance.Read(out buffer);
                if (count > 0)
                    builder.Append(this.CommInstance.Settings.Encoding.GetString(buffer));
            }
            string text = builder.ToString();
            // Text with no CR LF and no NUL holds no complete line, so nothing is split or
            // recorded on this call.
            if (!text.Contains("\r\n") && !text.Contains("\0"))
                return;
            // CR LF and NUL both act as line ends; for example "A:1\r\nB:2" splits into "A:1" and
            // "B:2".
            string[] lines = text.Replace("\r\n", "|").Replace("\0", "|").Split('|');
            // In that example "B:2" is kept for the next call; text ending in CR LF leaves an
            // empty last piece, so MemoryStr becomes empty.
            MemoryStr = lines[lines.Length - 1];//最后一段可能不完整，留到下次
            for (int m = 0; m < lines.Length - 1; m++)
            {
                string[] items = lines[m].Split(':');
                if (items.Length < 1)
                    continue;
                // MASTER header lines of a device-list reply carry no device data and are skipped.
                if (items[0].ToUpper().Contains("MASTER"))
                    continue;
                if (items[0].ToUpper().Contains("DEVICE"))
                {//设备列表
                    // Needs seven or more fields and "01" in field 4. The same line layout that
                    // GetDeviceList accepts with six fields is ignored here if it has only six.
                    if (items.Length >= 7 && items[4].Equals("01"))
                    {
                        // The address from field 2 without "0x" is the key and field 6 the value;
                        // an existing key is overwritten, so repeated list lines do not throw
                        // here.
                        string ad = items[2].Replace("0x", "");
                        if (DeviceAddressList.ContainsKey(ad))
                            DeviceAddressList[ad] = items[6];
                        else
                            DeviceAddressList.Add(ad, items[6]);
                    }
                }
                else if (items.Length >= 5)
                {
                    // Any other line with at least five fields is queued whole with its arrival
                    // time; fields 2 and 4 of these lines are what the *_Receive methods read.
                    receiveList.Add(new ReceiveData(lines[m], DateTime.Now));
                }
            }
        }
        #endregion

        #region 异步设备操作
        #region 批量操作
        public iResponse<string> Send()
        {
            // Each queued command goes out through ExetuteNonQuery in queue order; commandList is
            // not cleared, so every later Send transmits all of them again.
            foreach (string c in commandList)
                ExetuteNonQuery(c);
            return new iResponse<string>();
        }
        #endregion
        #region 单项操作
        public iResponse<string> GetDeviceList_Send()
        {
            // Queues the host's device-list request; its reply lines are handled by _DataReceived,
            // which updates DeviceAddressList instead of filling receiveList.
            string cmd = "RFD:004";
            if (!commandList.Contains(cmd))
                commandList.Add(cmd);
            return new iResponse<string>();
        }
        public iResponse<string> GetVersion_Send()
        {
            // One read per known address is queued, so an empty DeviceAddressList queues nothing
            // and a later Send transmits no version request.
            foreach (string mac in DeviceAddressList.Keys)
            {
                // For address "1A2B" the queued command is "1A2B:255:R:OVER"; the same text
                // already in the queue is not added twice.
                string cmd = mac + ":255:R:OVER";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<iVersion> GetiVersion_Receive()
        {
            string mark = "OVER";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Finds the first queued line whose text contains both MAC and the mark as substrings,
            // so a line for another device whose text happens to contain this MAC can match.
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    // Only this receive method takes the matched line out of receiveList; it then
                    // returns or breaks, so the enumeration does not continue after the removal.
                    receiveList.Remove(data);
                    string[] receiveItem = data.Data.Split(':');
                    // F in field 2 means field 4 holds the value; any other flag sends field 4 to
                    // GetDeviceErrorCode and stops searching.
                    if (receiveItem[2] == "F")
                    {//正确结果
                        iVersion iv;
                        iv = iAnalyzer.SELVENOVersionToiVersion(receiveItem[4]);
                        if (isDPGW(iv.Prefix))
                            return new iResponse<iVersion>(responses,iv);
                        return new iResponse<iVersion>(responses, iErrorCode.Fault3001, iv);
                    }
                    else
                        errorCode = GetDeviceErrorCode(receiveItem[4]);
                    break;
                }
            }
            // With no matching line the default error code is returned with iVersion.Empty, and
            // the returned response never holds an iResult because nothing is executed here.
            return new iResponse<iVersion>(responses, errorCode, iVersion.Empty);
        }
        public iResponse<string> GetVersion_Receive()
        {
            string mark = "OVER";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            foreach (ReceiveData data in receiveList)
            {
                // Unlike GetiVersion_Receive, the matched line stays in receiveList, so calling
                // again returns the same reply until newer lines are handled by another method.
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] receiveItem = data.Data.Split(':');
                    // The value is field 4 of the raw line, returned without the DPG1 prefix
                    // check.
                    if (receiveItem[2] == "F")
                    {//正确结果
                        return new iResponse<string>(responses, receiveItem[4]);
                    }
                    else
                        errorCode = GetDeviceErrorCode(receiveItem[4]);
                    break;
                }
            }
            return new iResponse<string>(responses, errorCode, string.Empty);
        }
        public iResponse<string> GetDevType_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:OTYPE";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<string> GetDevType_Receive()
        {
            string mark = "OTYPE";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            foreach (ReceiveData data in receiveList)
            {
                // Same lookup as GetVersion_Receive with the OTYPE mark; the matched line is left
                // in the list.
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] receiveItem = data.Data.Split(':');
                    if (receiveItem[2] == "F")
                    {//正确结果
                        return new iResponse<string>(responses, receiveItem[4]);
                    }
                    else
                        errorCode = GetDeviceErrorCode(receiveItem[4]);
                    break;
                }
            }
            return new iResponse<string>(responses, errorCode, string.Empty);
        }
        public iResponse<string> GetCode_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:OCODE";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<string> GetCode_Receive()
        {
            string mark = "OCODE";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            foreach (ReceiveData data in receiveList)
            {
                // Same lookup with the OCODE mark; field 4 is the code on success or the device
                // error code otherwise.
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] receiveItem = data.Data.Split(':');
                    if (receiveItem[2] == "F")
                    {//正确结果
                        return new iResponse<string>(responses, receiveItem[4]);
                    }
                    else
                        errorCode = GetDeviceErrorCode(receiveItem[4]);
                    break;
                }
            }
            return new iResponse<string>(responses, errorCode, string.Empty);
        }
        public iResponse<string> GetTag_Send(int index)
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                // The tag index is appended as a fifth field, so index 1 for address "1A2B" queues
                // "1A2B:255:R:OTAG:1".
                string cmd = mac + ":255:R:OTAG" + ":" + index.ToString();
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<string> GetTag_Receive()
        {
            string mark = "OTAG";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            foreach (ReceiveData data in receiveList)
            {
                // Matching does not look at the tag index, so with several OTAG replies queued the
                // earliest one for this MAC is returned whatever index it answered.
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] receiveItem = data.Data.Split(':');
                    if (receiveItem[2] == "F")
                    {//正确结果
                        return new iResponse<string>(responses, receiveItem[4]);
                    }
                    else
                        errorCode = GetDeviceErrorCode(receiveItem[4]);
                    break;
                }
            }
            return new iResponse<string>(responses, errorCode, string.Empty);
        }
        public iResponse<string> GetManufactureDate_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:OPRDA";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<DateTime> GetManufactureDat_Receivee()
        {
            string mark = "OPRDA";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            DateTime dateTime = DateTime.MinValue;
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] data1 = data.Data.Split(':');
                    if (data1[2] == "F")
                    {//正确结果
                        // Field 4 is parsed with the current culture; a failure gives Fault3001
                        // and returns DateTime.MinValue.
                        if (DateTime.TryParse(data1[4], out dateTime))
                            return new iResponse<DateTime>(responses, dateTime);
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = GetDeviceErrorCode(data1[4]);
                    break;
                }
            }
            return new iResponse<DateTime>(responses, errorCode, dateTime);
        }
        public iResponse<string> GetPressureRange_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:ORAN";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<PressureRange> GetPressureRange_Receive()
        {
            string mark = "ORAN";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            PressureRange range = new PressureRange();
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] data1 = data.Data.Split(':');
                    if (data1[2] == "F")
                    {//正确结果
                        bool isTrue = true;
                        double min = double.NaN;
                        double max = double.NaN;
                        // Fields 4 and 5 are the bounds and field 6 the unit, the same order as
                        // the synchronous reply example OK:30.0000:120.0000:kPa.
                        if (!iAnalyzer.ICStringToDouble(data1[4], out min) || !iAnalyzer.ICStringToDouble(data1[5], out max))
                            isTrue = false;
                        Unit unit = PressureUnit.Parse(data1[6]);
                        if (unit == PressureUnit.unknown)
                            isTrue = false;
                        // As in GetPressureRange, the range is built before validity is checked
                        // and is returned with Fault3001 when a bound or the unit failed.
                        range = new PressureRange(min, max, unit);
                        if (isTrue)
                            return new iResponse<PressureRange>(responses, range);
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = GetDeviceErrorCode(data1[4]);
                    break;
                }
            }
            return new iResponse<PressureRange>(responses, errorCode, range);
        }
        public iResponse<string> GetPressure_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:MRMD";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<Pressure> GetPressure_Receive()
        {
            string mark = "MRMD";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            Pressure pressure = new Pressure();
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] data1 = data.Data.Split(':');
                    if (data1[2] == "F")
                    {//正确结果
                        bool isTrue = true;
                        double value = double.NaN;
                        // Field 4 is the value and field 5 the unit; the unit must pass IsUnit
                        // before a Pressure is built.
                        if (!iAnalyzer.ICStringToDouble(data1[4], out value)) isTrue = false;
                        if (PressureUnit.IsUnit(data1[5]))
                        {
                            pressure = new Pressure(value, PressureUnit.Parse(data1[5]));
                            if (isTrue)
                                return new iResponse<Pressure>(responses, pressure);
                            errorCode = iErrorCode.Fault3001;
                        }
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = GetDeviceErrorCode(data1[4]);
                    break;
                }
            }
            return new iResponse<Pressure>(responses, errorCode, pressure);
        }
        public iResponse<string> GetTemperature_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:OTEMP";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<Temperature> GetTemperature_Receive()
        {
            string mark = "OTEMP";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            Temperature temperature = new Temperature();
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] data1 = data.Data.Split(':');
                    if (data1[2] == "F")
                    {//正确结果
                        bool isTrue = true;
                        double value = double.NaN;
                        if (!iAnalyzer.ICStringToDouble(data1[4], out value)) isTrue = false;
                        // The unit is fixed to Celsius; no unit field is read from the reply.
                        temperature = new Temperature(value, TemperatureUnit.C);
                        if (isTrue)
                            return new iResponse<Temperature>(responses, temperature);
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = GetDeviceErrorCode(data1[4]);
                    break;
                }
            }
            return new iResponse<Temperature>(responses, errorCode, temperature);
        }

        public iResponse<string> SetContinuousUpload_Send(OpenCloseState state)
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                // The state's integer value becomes a fifth field of a write command.
                string cmd = mac + ":255:W:OCONT" + ":" + ((int)state).ToString();
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse SetContinuousUpload_Receive()
        {
            string mark = "OCONT";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] receiveItem = data.Data.Split(':');
                    if (receiveItem[2] == "F")
                    {//正确结果
                        // A write reply counts as success only when field 4 contains OK; a plain F
                        // flag without it gives Fault3002.
                        if (receiveItem[4].Contains("OK"))
                            return new iResponse(responses);
                        else
                            errorCode = iErrorCode.Fault3002;
                    }
                    else
                        errorCode = GetDeviceErrorCode(receiveItem[4]);
                    break;
                }
            }
            return new iResponse(responses, errorCode);
        }


        public iResponse<string> SetMeasureSpeed_Send(MeasureSpeed speed)
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                // The measuring speed enum's integer value is sent as the MRATE write argument.
                string cmd = mac + ":255:W:MRATE" + ":" + ((int)speed).ToString();
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse SetMeasureSpeed_Receive()
        {
            string mark = "MRATE";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] receiveItem = data.Data.Split(':');
                    if (receiveItem[2] == "F")
                    {//正确结果
                        // Same OK test as SetContinuousUpload_Receive, applied to the first line
                        // containing MRATE.
                        if (receiveItem[4].Contains("OK"))
                            return new iResponse(responses);
                        else
                            errorCode = iErrorCode.Fault3002;
                    }
                    else
                        errorCode = GetDeviceErrorCode(receiveItem[4]);
                    break;
                }
            }
            return new iResponse(responses, errorCode);
        }

        public iResponse<string> GetWirelessSignalStrength_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:MRFDB";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<double> GetWirelessSignalStrength_Receive()
        {
            string mark = "MRFDB";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            double result = double.NaN;
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] data1 = data.Data.Split(':');
                    if (data1[2] == "F")
                    {//正确结果
                        // Returns the raw dBm figure as a double, without the four-level grouping
                        // that GetWirelessSignalStrength applies.
                        if (iAnalyzer.ICStringToDouble(data1[4], out result))
                            return new iResponse<double>(responses, result);
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = GetDeviceErrorCode(data1[4]);
                    break;
                }
            }
            return new iResponse<double>(responses, errorCode, result);
        }
        public iResponse<string> GetBatteryEnergy_Send()
        {
            foreach (string mac in DeviceAddressList.Keys)
            {
                string cmd = mac + ":255:R:OBATV";
                if (!commandList.Contains(cmd))
                    commandList.Add(cmd);
            }
            return new iResponse<string>();
        }
        public iResponse<double> GetBatteryEnergy_Receive()
        {
            string mark = "OBATV";
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            double result = double.NaN;
            foreach (ReceiveData data in receiveList)
            {
                if (data.Data.Contains(MAC) && data.Data.Contains(mark))
                {
                    string[] data1 = data.Data.Split(':');
                    if (data1[2] == "F")
                    {//正确结果
                        // Returns the raw battery reading, without the halving and levels used by
                        // GetBatteryEnergy.
                        if (iAnalyzer.ICStringToDouble(data1[4], out result))
                            return new iResponse<double>(responses, result);
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = GetDeviceErrorCode(data1[4]);
                    break;
                }
            }
            return new iResponse<double>(responses, errorCode, result);
        }
        #endregion
        #endregion


        #region STCommand
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            // A device error code is looked up in FaultIDConverter.FaultDictionary; an unknown
            // code is still returned, with an empty description, so callers can tell a device
            // fault from no fault.
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            else
                return new iErrorCode(code, string.Empty);
        }

        public override bool IsExist()
        {
            // Presence is judged by the host answering RFD:900 with text containing WMD, retries
            // included.
            iResponse<string> r = GetMasterVersion();
            if (r.IsCorrect)
            {
                return true;
            }
            return false;
        }

        public override bool Test()
        {
            // Returns true without any communication.
            return true;
        }

        public override string GetName()
        {
            // Reads OTYPE through GetDevType; only a correct read overwrites Name, so a failure
            // leaves the previous name in place.
            iResponse<string> r = GetDevType();
            if (r.IsCorrect)
            {
                this.Name = r.Result;
                return r.Result;
            }
            return string.Empty;
        }

        public override string GetSN()
        {
            // Reads OCODE through GetCode and caches the result in SN only when the read
            // succeeded.
            iResponse<string> r = GetCode();
            if (r.IsCorrect)
            {
                this.SN = r.Result;
                return r.Result;
            }
            return string.Empty;
        }

        private bool isDPGW(string versionPrefix)
        {
            // Case-insensitive substring test, so any prefix containing DPG1, such as "xdpg1",
            // passes.
            if (versionPrefix.ToUpper().Contains("DPG1"))
                return true;
            else
                return false;
        }
        #endregion

        #region 静态方法

        /// <summary>
        /// Usb必须连接上，才能读取
        /// 获取主机所链接的设备
        /// 耗时，<see cref="DPGW_Wireless.GetDeviceList"/>
        /// </summary>
        /// <returns>主机链接的子设备列表</returns>
        public static iResponse<List<string>> GetMacListLinkToMaster(ushort vid = 8137, ushort pid = 36867)
        {
            // Opens a temporary gateway over HID with the given vendor and product ids, reads its
            // bound device list once, and returns only the addresses.
            iErrorCode errorCode = new iErrorCode();
            DPGW_Wireless dpgw = new DPGW_Wireless(new HidCommSettings(vid, pid));
            // GetDeviceList brings its own retries, and its raw results are passed on as the
            // content of whichever response is returned below.
            iResponse<int> response = dpgw.GetDeviceList();//每次打开通讯调用一次
            if (response.IsCorrect)
            {
                if (dpgw.DeviceAddressList != null && dpgw.DeviceAddressList.Count > 0)
                {
                    // Keys are copied out so the caller's list does not share storage with the
                    // temporary instance's dictionary; order follows the dictionary's key
                    // enumeration.
                    string[] itemized = new string[dpgw.DeviceAddressList.Keys.Count];
                    dpgw.DeviceAddressList.Keys.CopyTo(itemized, 0);
                    return new iResponse<List<string>>(response.Content, new List<string>(itemized));
                }
                else
                {
                    // A correct reply that lists no matching devices yields an empty list with no
                    // error code.
                    return new iResponse<List<string>>(response.Content, new List<string>());
                }
            }
            else
            {
                errorCode = response.ErrorCode;
                return new iResponse<List<string>>(response.Content, errorCode, new List<string>());
            }
        }
        #endregion

        #region DPGJ
        public bool SetAdress(int addvalue)
        {
            // Only sets the base Address property and reports true; nothing is sent to the device.
            this.Address = addvalue;
            return true;
        }
        #endregion

        #region 压力校准点相关 
        /// <summary>
        /// 压力校准点保存
        /// </summary>
        /// <param name="data">压力校准点保存</param>
        /// <returns></returns>
        public iResponse PCal_SetOneData(PressureCalData data)
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string mark = "OMCRAM";
            // Empty calibration data is rejected with Fault4000 before anything is sent.
            if (data.IsEmpty())
                return new iResponse(responses, iErrorCode.Fault4000);
            int i = 0;
            while (true)
            {
                // Both pressures are converted to kPa and written with seven decimals in the
                // invariant culture, so 101.325 kPa becomes "101.3250000" on any locale.
                iResult response = Execute(RWMark.Write, mark, data.CalItem.ToString(),
                          data.Standard.ToUnit(PressureUnit.kPa).ToString("F7",System.Globalization.CultureInfo.InvariantCulture), data.Measure.ToUnit(PressureUnit.kPa).ToString("F7",System.Globalization.CultureInfo.InvariantCulture));
                responses.Add(response);
                string result = string.Empty;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }
        /// <summary>
        /// 压力校准点读取
        /// </summary>
        /// <param name="item">压力校准点</param>
        /// <returns></returns>
        public override iResponse<PressureCalData> PCal_GetOneData(PressureCalItem item)
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string mark = "OMCRAM";
            int i = 0;
            while (true)
            {
                // The calibration item is sent as its ToString text after the OMCRAM read mark.
                iResult response = Execute(RWMark.Read, mark,item.ToString());
                responses.Add(response);
                string[] itemized = new string[] { };
                if (base.AnalyseResult(ref itemized, ref errorCode, response, MAC, mark, 7, 4, 3))
                {
                    // The reply must split into exactly three items: standard value, measured
                    // value and unit.
                    if (itemized.Length == 3)
                    {
                        double s = double.NaN;
                        double m = double.NaN;
                        Unit u = PressureUnit.unknown;
                        // Both numbers and the unit must parse; any failure gives Fault3001 and a
                        // retry, and the final failure response carries no calibration data.
                        if (iAnalyzer.ICStringToDouble(itemized[0], out s) && iAnalyzer.ICStringToDouble(itemized[1], out m) && PressureUnit.TryParse(itemized[2], out  u))
                            return new iResponse<PressureCalData>(responses, new PressureCalData(item, s, m, u));
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureCalData>(responses, errorCode);
        }
        /// <summary>
        /// 压力音件温漂校准保存
        /// </summary>
        /// <param name="isSave">true为保存，false为清除</param>
        /// <returns></returns>
        public iResponse PCal_Save(bool isSave)
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string mark = "OMCOK";
            int i = 0;
            while (true)
            {
                // true is sent as 1 and false as 0, following the same success test as the other
                // writes.
                iResult response = Execute(RWMark.Write, mark, isSave ? "1" : "0");
                responses.Add(response);
                string result = string.Empty;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }
        /// <summary>
        /// 压力音件温漂校准激效
        /// </summary>
        /// <param name="isEffected">true表示激活功能，false表示未激活</param>
        /// <returns></returns>
        public iResponse PCal_Effect(bool isEffected)
        {
            List<iResult> responses = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string mark = "OMFALT";
            int i = 0;
            while (true)
            {
                // true is sent as 1 and false as 0; success again needs OK in the accepted result.
                iResult response = Execute(RWMark.Write, mark, isEffected ? "1" : "0");
                responses.Add(response);
                string result = string.Empty;
                if (base.AnalyseResult(ref result, ref errorCode, response, MAC, mark, 5, 4))
                {
                    if (result.Contains("OK"))
                        return new iResponse(responses);
                    errorCode = iErrorCode.Fault3002;
                }
                i++;
                if (i > RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(responses, errorCode);
        }
        #endregion

        /// <summary>
        /// 获取主机vid下的sn,为写入sn安全作判断
        /// </summary>
        public string Get218SN()
        {
            string mark = "OCODE";
            // A single attempt with no retry and no AnalyseResult check, so any reply, including
            // an error reply, produces a return value.
            iResult response = Execute(RWMark.Read, mark);

            // After NUL, CR and LF are removed, the last colon-separated field is returned; Split
            // always yields at least one element, so the result is never null.
            string result = response.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Replace("\r\n", "");
            string[] itemized = result.Split(':');
            return itemized.LastOrDefault() ?? "";
        }

        /// <summary>
        /// 获取218当前压力
        /// </summary>
        public Pressure Get218Pressure()
        {
            string mark = "MRMD";
            // One attempt only; no IsSending flag, no retries and no error code, so a failure
            // shows up only as an empty Pressure.
            iResult response = Execute(RWMark.Read, mark);

            string text = response.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Replace("\r\n", "");
            string[] result = text.Split(':');
            // At least five fields are required; the last field must be a unit and the one before
            // it is the value.
            if (result.Count() >= 5)
            {

                if (PressureUnit.IsUnit(result[result.Count() - 1]))
                {
                    // double.Parse uses the current culture and throws FormatException if the
                    // value field is not a number, rather than returning an empty Pressure.
                    return new Pressure(double.Parse(result[result.Count() - 2]), PressureUnit.Parse(result[result.Count() - 1]));
                }
            }
            return new Pressure();
        }

        /// <summary>
        /// 获取218压力量程
        /// </summary>
        public PressureRange Get218PressureRange()
        {
            PressureRange pr = new PressureRange();
            string mark = "ORAN";
            // One attempt with no validation other than field count and parsing; failures return
            // the default PressureRange.
            iResult response = Execute(RWMark.Read, mark);

            string replyText = response.GetResultString().Replace("\0", "");
            replyText = replyText.Replace("\r", "");
            replyText = replyText.Replace("\n", "");

            string[] result = new string[] { };
            result = replyText.Split(':');
            // Fields are counted from the end: with seven fields, fields 2 and 3 are the bounds
            // and field 4 the unit, two fields before the last.
            if (result.Count() >= 5)
            {

                // An unknown unit skips parsing altogether, and unparsable bounds also leave the
                // default range.
                Unit unit = PressureUnit.Parse(result[result.Count() - 3]);
                if (unit != PressureUnit.unknown)
                {
                    double min = double.NaN;
                    double max = double.NaN;
                    if (iAnalyzer.ICStringToDouble(result[result.Count() - 5], out min) && iAnalyzer.ICStringToDouble(result[result.Count() - 4], out max))
                        pr = new PressureRange(min, max, unit);

                }
            }
            return pr;
        }
    }
}
