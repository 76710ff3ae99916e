/*
 * Drives a ConST976 instrument with SCPI-style text commands on top of SCPIBaseDevice. Each public
 * method builds one or more command strings, passes them to OnExecute directly or through the
 * InnerGetString and InnerSetParameter helpers, and wraps the instrument's replies in an
 * iResponse. Every constructor ends in ConstructDefaultInfo, which sets the serial defaults, a NUL
 * command terminator and a 3000/50/3 request policy. Board-level commands put the caller's
 * position into BOARd{n}. Many writes succeed only when the first reply contains an expected text
 * such as OK. Policy is shared instance state: the _Cal helpers and IsExist swap in a different
 * policy for one exchange and then put the saved one back.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.IO.Ports;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.ConST976;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// ConST976操纵仪
    /// </summary>
    [Serializable]
    public class ConST976Base : SCPIBaseDevice,
        IVersionReadable, IVersionStringReadable,
        IDevTypeModifiable, ISerialNumberModifiable,
        IKeyboardLockable, IResettable
    {
        #region 构造函数

        /// <summary>
        /// 设置以太网仪器连接的参数
        /// </summary>
        /// <param name="ipAddress">IP</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">是否为面向连接的套接字类型（默认为true）</param>
        public ConST976Base(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor lets the base class set up the transport first and then calls
            // ConstructDefaultInfo. As a result, the name, the policy, the terminator and the
            // retry settings are the same whichever connection type was chosen.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 设置以太网仪器连接的参数
        /// </summary>
        /// <param name="ipAddress">IP</param>
        /// <param name="port">端口</param>
        public ConST976Base(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 设置串口通信仪器连接的参数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率（默认为9600bps）</param>
        /// <param name="databits">数据位（默认为8位）</param>
        /// <param name="stopBits">停止位（默认为OneStopBit一位停止位）</param>
        /// <param name="parity">校验位（默认为None不使用校验）</param>
        public ConST976Base(String serialPortName, Int32 baudrate, Int32 databits,
            StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用默认参数初始化一个串口通信仪器连接配置
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public ConST976Base(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            // This overload hands the base class an explicit settings object: 9600 baud, 8 data
            // bits, two stop bits and no parity. It does not use the base class's own
            // single-argument defaults, so a bare port name still opens the port with two stop
            // bits. ConstructDefaultInfo then registers the same settings again as the device
            // defaults.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 设置操纵指定设备器连接的参数
        /// </summary>
        /// <param name="settings">设备连接配置</param>
        public ConST976Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用已创建的仪器通讯实例访问仪器
        /// </summary>
        /// <param name="commInstance">仪器通讯对象实例</param>
        public ConST976Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 构造ConST976对象的常规设置参数
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // These defaults are the same values the single-argument serial constructor passes in,
            // so every construction path records the same default serial framing.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));

            // Name starts out as a fixed string, and GetName overwrites it with the model the
            // instrument reports. SN starts out empty until GetSN reads a serial number
            // successfully.
            Name = "ConST976";
            SN = string.Empty;
            Tag = new object();
            // This is the normal request policy for this device. Its first three values are the
            // ones the _Cal helpers later replace with 8000, 150 and 5, and IsExist replaces with
            // 300, 50 and 1.
            Policy = new iPolicy(3000, 50, 3);

            // Each command is terminated with a single NUL character and not with a newline, so
            // outgoing command strings must not add their own line ending.
            CmdPostfixs = new Char[] { (Char)0 };

            // The retry count is set to zero here, so any repeating on timeout is left to the
            // policy's own try count.
            RetryCount = 0;
            RetryTimeSpan = 800;
        }

        #region IVersionReadable 接口方法

        /// <summary>
        /// 获取仪器的iVersion，用于其他设备的版本号验证判断
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion()
        {
            //1.准备要执行的指令
            string[] cmds = new string[]
            {
                "SYSTem:VERSion?",
            };

            //2.准备解析委托
            AnalyseReturnValueHandler<iVersion> analyseHandler = (string[] returnValue, out iVersion result) =>
            {
                // The first reply is parsed into an iVersion. The handler reports success only
                // when the parsed prefix contains CONST976 (case is ignored), so a version from a
                // different instrument comes back as a failed response even if parsing worked.
                result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                // isConST976 upper-cases the prefix before searching, so both const976 and
                // ConST976 are accepted.
                if (isConST976(result.Prefix))
                    return true;
                else
                    return false;
            };

            //3.执行指令
            return OnExecute<iVersion>(analyseHandler, cmds);
        }

        #endregion

        #region IVersionStringReadable 接口方法

        /// <summary>
        /// 获取设备系统版本号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // This sends the same query as GetiVersion but returns the raw reply string unparsed.
            // IsExist calls it to identify the device.
            string[] cmds = new string[]
            {
                "SYSTem:VERSion?",
            };
            // The string is returned exactly as the instrument sent it. No ConST976 check is done
            // here; that check belongs to IsExist and GetiVersion.
            return InnerGetString(cmds);
        }

        #endregion

        #region IDevTypeReadable 接口方法

        /// <summary>
        /// 获取设备的类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // The model query's reply is what GetName stores into Name.
            string[] cmds = new string[]
            {
                "SYSTem:MODel?"
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置设备请求类型信息，并返回设备的类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        [Obsolete("设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            // The Obsolete attribute is set with error=true, so any compiled call to this method
            // is a build error. The body only exists to satisfy IDevTypeModifiable and returns a
            // default iResponse without sending anything.
            return new iResponse();
        }

        #endregion

        #region ISerialNumberModifiable 接口方法

        /// <summary>
        /// 获取设备的序列号，如果无法获取则返回为 string.Empty
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            // The raw reply may hold more than the number itself. GetSN splits it on commas, keeps
            // the first field and strips single quotes.
            string[] cmds = new string[]
            {
                "DIAGnostic:HOST? SerialNumber",
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置设备序列号
        /// </summary>
        /// <param name="code">输入序列号</param>
        /// <returns></returns>
        public iResponse SetSerialNumber(string code)
        {
            // The write and the read-back go out as one command list.
            string[] cmds = new string[]
            {
                "DIAGnostic:HOST SerialNumber," + code,
                "DIAGnostic:HOST? SerialNumber",
            };
            // InnerSetParameter treats the call as correct when the first reply string contains
            // the code. For example, setting code X1 passes if that reply is 'X1' or X1,extra.
            return InnerSetParameter(code, cmds);
        }

        #endregion 

        /// <summary>
        /// 设置键盘是否锁住
        /// </summary>
        /// <param name="state"></param>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Only CLOSE and OPEN map to a command word: CLOSE sends OFF and OPEN sends ON. Any
            // other enum value returns Fault4000 with an empty result list and sends nothing.
            string KeyBoardState = string.Empty;

            if (state == OpenCloseState.CLOSE)
            {
                KeyBoardState = "OFF";
            }
            else if (state == OpenCloseState.OPEN)
            {
                KeyBoardState = "ON";
            }
            else
            {
                // This early return happens before any communication, so an unmapped state never
                // changes the lock on the device.
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }

            // The KLOCk write is followed by a KLOCk query so that a reply is available to check.
            string[] cmds = new string[] { "SYSTem:KLOCk " + KeyBoardState, "SYSTem:KLOCk?" };
            // The expected text is the enum's integer value and not ON or OFF. Success depends on
            // the first reply containing that number as text.
            return InnerSetParameter(((int)state).ToString(), cmds);
        }

        /// <summary>
        /// 锁住设备的键盘
        /// </summary>
        /// <returns>返回操作后的键盘状态</returns>
        public iResponse LockKeyboard()
        {
            // LockKeyboard maps to OPEN, which sends KLOCk ON.
            return SetKeyboardState(OpenCloseState.OPEN);
        }

        /// <summary>
        /// 解锁设备的键盘
        /// </summary>
        /// <returns>返回操作后的键盘状态</returns>
        public iResponse UnlockKeyboard()
        {
            // UnlockKeyboard maps to CLOSE, which sends KLOCk OFF.
            return SetKeyboardState(OpenCloseState.CLOSE);
        }

        /// <summary>
        /// 复位设备
        /// </summary>
        /// <returns>返回请求复位设备的结果状态</returns>
        public iResponse Reset()
        {
            List<iResult> results = new List<iResult>();

            // *RST goes out as a non-query, so no reply is parsed. The single iResult is wrapped
            // in a list only to build the iResponse.
            iResult result = ExetuteNonQuery("*RST");
            results.Add(result);

            return new iResponse(results);
        }

        /// <summary>
        /// 获取设备生产日期
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetManufactureDate(Int32 position)
        {
            // The position is formatted straight into the board header. Position 2, for example,
            // gives INSTrument:BOARd2:MDATe?. Its range is not checked here.
            string[] cmds = new string[]
            {
                String.Format("INSTrument:BOARd{0}:MDATe?", position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置设备生产日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetManufactureDate(Int32 position, string date)
        {
            // The date string is sent as given, after one space. No formatting is done, unlike
            // SetManufactureDate(DateTime), which produces the text itself.
            string[] cmds = new string[]
            {
                string.Format("INSTrument:BOARd{0}:MDATe {1}", position, date),
            };
            // Success means the first reply contains OK. The date itself is not read back.
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取设备生产日期
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetProductionDate(Int32 position)
        {
            // This reads the PDATe field, while GetManufactureDate(position) reads MDATe. Both use
            // the same per-board header.
            string[] cmds = new string[]
            {
                String.Format("INSTrument:BOARd{0}:PDATe?", position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置设备生产日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetProductionDate(Int32 position, string date)
        {
            // This uses the same pattern as SetManufactureDate(position, date), but the PDATe
            // field is written instead.
            string[] cmds = new string[]
            {
                string.Format("INSTrument:BOARd{0}:PDATe {1}", position, date),

            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            //1.准备要执行的指令
            string[] cmds = new string[] { "DIAGnostic:HOST? MfrDate" };

            //2.准备解析委托
            AnalyseReturnValueHandler<DateTime> analyseHandler = (string[] returnValue, out DateTime result) =>
            {
                // The assignment before TryParse is overwritten by TryParse. When parsing fails,
                // result ends up as DateTime.MinValue and the handler reports failure.
                result = DateTime.MinValue;
                // The first reply is parsed with the current culture's rules, so the accepted date
                // layout depends on the machine running the code.
                if (DateTime.TryParse(returnValue[0], out result))
                    return true;
                else
                    return false;
            };

            //3.执行指令
            return OnExecute<DateTime>(analyseHandler, cmds);
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <returns></returns>
        public iResponse SetManufactureDate(DateTime date)
        {
            // The date is formatted with the invariant culture, so the separators are always
            // slashes in year/month/day order whatever the thread culture is. The query after the
            // write supplies the second reply, which the handler compares against the requested
            // date.
            string[] cmds = new string[] { "DIAGnostic:HOST MfrDate," + date.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture), "DIAGnostic:HOST? MfrDate" };
            AnalyseReturnValueHandler_Check<DateTime> analyseHandler_Check = (string[] returnValue, DateTime parameter) =>
            {
                // Any reply to the write other than OK is treated as a failure; success is then
                // decided by the read-back date in the second reply.
                if (!returnValue[0].Equals("OK"))
                    return false;

                // Only the calendar day is compared, so a time of day in the DateTime argument
                // does not affect whether the write counts as successful.
                DateTime lastSetDate = DateTime.MinValue;
                if (DateTime.TryParse(returnValue[1], out lastSetDate))
                {
                    if (lastSetDate.Date == parameter.Date)
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            };
            // Unlike InnerSetParameter, this overload passes the DateTime itself to the check
            // handler, so the comparison uses a parsed date and not a substring match.
            return OnExecute<DateTime>(analyseHandler_Check, date, 2, cmds);
        }

        /// <summary>
        /// 获取板件序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBoardSerialNumber(Int32 position)
        {
            // This reads the serial number of one board. GetSerialNumber reads the host-level
            // serial number through DIAGnostic:HOST instead.
            string[] cmds = new string[]
            {
                String.Format("INSTrument:BOARd{0}:SERialNumber?", position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置板件序列号
        /// </summary>
        /// <param name="SerialNumber"></param>
        /// <returns></returns>
        public iResponse SetBoardSerialNumber(Int32 position, string SerialNumber)
        {
            // The serial number text is inserted verbatim after a space, so any spaces or commas
            // in it become part of the command line.
            string[] cmds = new string[]
            {
                string.Format("INSTrument:BOARd{0}:SERialNumber {1}", position, SerialNumber),
            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取板件型号
        /// </summary>
        /// <param name="position">伉件位置</param>
        /// <returns></returns>
        public iResponse<string> GetBoardModel(Int32 position)
        {
            // This returns the per-board model string without changes. It is separate from
            // GetDevType, which queries the whole system's model.
            string[] cmds = new string[]
            {
                String.Format("INSTrument:BOARd{0}:MODel?", position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置板件型号
        /// </summary>
        /// <param name="position">伉件位置</param>
        /// <param name="model">型号</param>
        /// <returns></returns>
        public iResponse SetBoardModel(Int32 position, string model)
        {
            // Success means only that the first reply contains OK. The model is not read back.
            string[] cmds = new string[]
            {
                string.Format("INSTrument:BOARd{0}:MODel {1}", position, model),
            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取板件标签
        /// </summary>
        /// <param name="position">伉件位置</param>
        /// <returns></returns>
        public iResponse<string> GetBoardLabel(Int32 position)
        {
            // This returns the raw label text for the given board position.
            string[] cmds = new string[]
            {
                String.Format("INSTrument:BOARd{0}:LABel?", position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置板件标签
        /// </summary>
        /// <param name="position">伉件位置</param>
        /// <param name="label">标签</param>
        /// <returns></returns>
        public iResponse SetBoardLabel(Int32 position, string label)
        {
            // The label is appended after a single space without quoting.
            string[] cmds = new string[]
            {
                string.Format("INSTrument:BOARd{0}:LABel {1}", position, label)
            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取版权信息
        /// </summary>
        /// <param name="position">伉件位置</param>
        /// <returns></returns>
        public iResponse<string> GetBoardCopyright(Int32 position)
        {
            // This returns the raw CRIGht reply for the given board position.
            string[] cmds = new string[]
            {
                String.Format("INSTrument:BOARd{0}:CRIGht?", position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置版权信息
        /// </summary>
        /// <param name="position">伉件位置</param>
        /// <param name="copyrighted">版权信息</param>
        /// <returns></returns>
        public iResponse SetBoardCopyight(Int32 position, string copyrighted)
        {
            string[] cmds = new string[]
            {
                string.Format("INSTrument:BOARd{0}:CRIGht {1}", position, copyrighted),
            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取板件参数信息（序列号、型号、标签）
        /// </summary>
        /// <param name="position">位置</param>
        /// <returns>返回 BoardInfoSingle 形式的json字符串</returns>
        public iResponse<string> GetBoardInfo(int position)
        {
            // This sends a JSON query. The returned string is left for the caller to deserialize.
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:Measure?",position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 获取板件参数信息（序列号、型号、标签、 版权、生产日期）
        /// </summary>
        /// <param name="position">位置</param>
        /// <returns>返回 BoardInfo 形式的json字符串</returns>
        public iResponse<string> GetBoardParameterInfo(int position)
        {
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:PInfo?",position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置板件参数信息（序列号、型号、标签、 版权、生产日期）
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="boardInfo">传入 BoardInfo 形式的json字符串</param>
        /// <returns></returns>
        public iResponse SetBoardParameterInfo(int position, string boardInfo)
        {
            // The JSON text is placed after the header unchanged. It travels on one command line
            // ending with the NUL terminator.
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:PInfo {1}",position,boardInfo),
            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// This overload always targets BOARd0 and uses the _Cal helper. It therefore runs under
        /// the 8000/150/5 policy, while the positional overload uses the normal 3000/50/3 policy.
        /// </summary>
        public iResponse SetBoardParameterInfo(string boardInfo)
        {
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd0:PInfo {0}",boardInfo),
            };
            return InnerSetParameter_Cal("OK", cmds);
        }
        
        /// <summary>
        /// 设置被测件的配置信息
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="dutConfig">传入被测件配置</param>
        /// <returns></returns>
        public iResponse SetDUTConfig(int position, string dutConfig)
        {
            // The position is appended straight to DCONfig with no BOARd prefix, so the key here
            // is the DUT configuration slot number.
            string[] cmds = new[]
            {
                string.Format("JSON:DCONfig{0} {1}",position,dutConfig)
            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取被测件的配置信息
        /// </summary>
        /// <param name="position">位置</param>
        /// <returns>返回被测件配置</returns>
        public iResponse<string> GetDUTConfig(int position)
        {
            // This reads the DUT configuration JSON for the same slot numbering that SetDUTConfig
            // uses.
            string[] cmds = new[]
            {
                string.Format("JSON:DCONfig{0}?",position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 获取待校验板卡支持进行校验的测量项
        /// </summary>
        /// <param name="position">位置</param>
        /// <returns></returns>
        public iResponse<string> GetMeasureItem(int position)
        {
            // This returns the JSON list of measure items that the board at this position reports.
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:MITem?",position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置待校验板卡的测量项
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="JSON">json资料</param>
        /// <returns></returns>
        public iResponse SetMeasureItem(int position, string JSON)
        {
            // The JSON is inserted after the header verbatim and the raw reply is returned.
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:MITem {1}",position,JSON),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// This overload always addresses BOARd0.
        /// </summary>
        public iResponse SetMeasureItem(string JSON)
        {
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd0:MITem {0}",JSON),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 获取 rn16a卡件的信号源类型信息
        /// </summary>
        /// <param name="position">位置</param>
        /// <returns>返回伽件的信号源类型信息</returns>
        public iResponse<string> GetSourceMeasureType(int position)
        {
            // This returns the raw SMEasure reply for the given board.
            string[] cmds = new[]
            {
                string.Format("INSTrument:BOARd{0}:SMEasure?",position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设置 rn16a卡件的信号源类型信息
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="type">信号源类型信息</param>
        /// <returns></returns>
        public iResponse SetSourceMeasureType(int position, string type)
        {
            // The type string is sent verbatim; it is not converted from SourceCalibrationType.
            string[] cmds = new[]
            {
                string.Format("INSTrument:BOARd{0}:SMEasure {1}",position,type),
            };
            return InnerSetParameter("OK", cmds);
        }

        /// <summary>
        /// 获取rn16a卡件的信号源通道
        /// </summary>
        /// <param name="position">位置</param>
        /// <returns>返回伽件的信号源通道选择</returns>
        public iResponse<string> GetSourceChannel(int position)
        {
            // This returns the channel as the instrument's raw reply text.
            string[] cmds = new[]
            {
                string.Format("INSTrument:BOARd{0}:SCHannel?",position),
            };
            return InnerGetString(cmds);
        }

        /// <summary>
        /// 设定rn16a卡件的信号源通道
        /// </summary>
        /// <param name="position"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public iResponse SetSourceChannel(int position, int channel)
        {
            // The channel integer is formatted as decimal text, so channel 3 gives
            // INSTrument:BOARd{position}:SCHannel 3.
            string[] cmds = new[]
            {
                string.Format("INSTrument:BOARd{0}:SCHannel {1}",position,channel),
            };
            return InnerSetParameter("OK", cmds);
        }
        
        /// <summary>
        /// 设置rn16a卡件测量类型是否校验
        /// </summary>
        /// <param name="position">伽位位置</param>
        /// <param name="channel">通道</param>
        /// <param name="measureCalibrationType">已校验的类型</param>
        /// <param name="flag">校验标志</param>
        /// <returns></returns>
        public iResponse SetMeasureCalibrationFlag(int position, int channel, MeasureCalibrationType measureCalibrationType, Flag flag)
        {
            // Both enums are sent as decimal integers through Convert.ToInt32. MEASURE_FmA_30mA
            // (0x10) therefore goes out as 16 and Flag.User (0x10) also as 16. Position 1, channel
            // 2, MEASURE_TYPE_2V and Factory give INSTrument:BOARd1:MFLag 2,2,1.
            string[] cmds = new[]
            {
                string.Format("INSTrument:BOARd{0}:MFLag {1},{2},{3}", position, channel, Convert.ToInt32(measureCalibrationType), Convert.ToInt32(flag)),
            };
            // Flag writes go through the _Cal helper, so the longer 8000/150/5 policy applies only
            // to this exchange.
            return InnerSetParameter_Cal("OK", cmds);
        }

        /// <summary>
        /// 获取盘件的测量校验类型标志
        /// </summary>
        /// <param name="position"></param>
        /// <param name="channel"></param>
        /// <param name="measureCalibrationType"></param>
        /// <returns></returns>
        public iResponse<string> GetMeasureCalibrationFlag(int position, int channel, MeasureCalibrationType measureCalibrationType)
        {
            // The query passes channel and type but no flag. The reply string tells the caller
            // which flag is stored.
            string[] cmds = new[]
            {
                string.Format("INSTrument:BOARd{0}:MFLag? {1},{2}", position, channel, Convert.ToInt32(measureCalibrationType)),            
            };
            // The read also uses the longer calibration policy, to match the write path.
            return InnerGetString_Cal(cmds);
        }

        /// <summary>
        /// 设置rn16a卡件输出类型的校验标志
        /// </summary>
        /// <param name="position">伽位位置</param>
        /// <param name="channel">通道</param>
        /// <param name="sourceCalibrationType">已校验的类型</param>
        /// <param name="flag">校验标志</param>
        /// <returns></returns>
        public iResponse SetSourceCalibrationFlag(int position, int channel, SourceCalibrationType sourceCalibrationType, Flag flag)
        {
            // The SourceCalibrationType values 0 and 1 are sent as integers, so a voltage source
            // on channel 0 of board 2 with the User flag gives INSTrument:BOARd2:SFLag 0,1,16.
            string[] cmds = new[]
            {
                string.Format("INSTrument:BOARd{0}:SFLag {1},{2},{3}", position, channel, Convert.ToInt32(sourceCalibrationType), Convert.ToInt32(flag)),            
            };
            return InnerSetParameter_Cal("OK", cmds);
        }

        /// <summary>
        /// 获取盘件的输出校验类型标志
        /// </summary>
        /// <param name="position"></param>
        /// <param name="channel"></param>
        /// <param name="sourceCalibrationType"></param>
        /// <returns></returns>
        public iResponse<string> GetSourceCalibrationFlag(int position, int channel, SourceCalibrationType sourceCalibrationType)
        {
            // This mirrors GetMeasureCalibrationFlag, but uses SFLag and the source enum.
            string[] cmds = new[]
           {
                string.Format("INSTrument:BOARd{0}:SFLag? {1},{2}", position, channel, Convert.ToInt32(sourceCalibrationType)),            
            };
            // This read runs under the temporary 8000/150/5 policy.
            return InnerGetString_Cal(cmds);
        }

        /// <summary>
        /// 获取单类型的出厂/自校验 量测校验数据
        /// </summary>
        /// <param name="position">伽位</param>
        /// <param name="flag">出厂/自校验</param>
        /// <param name="measureCalibrationType">校验类型</param>
        /// <returns>返回的是 校验类型 MeasureCalibrationData结构体的json字符串</returns>
        public iResponse<string> GetMeasureCalibrationData(int position,Flag flag, MeasureCalibrationType measureCalibrationType)
        {
            // The query takes flag, type and then a fixed trailing 1. The source variant sends a
            // fixed 2 there instead. For example, position 3, Factory and MEASURE_TYPE_12V give
            // JSON:BOARd3:CALibration? 1,3,1.
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:CALibration? {1},{2},1", position, Convert.ToInt32(flag), Convert.ToInt32(measureCalibrationType)),            
            };
            // The JSON reply is returned as text under the longer calibration policy.
            return InnerGetString_Cal(cmds);
        }

        /// <summary>
        /// 获取单类型的出厂/自校验 输出校验数据
        /// </summary>
        /// <param name="position">伽位</param>
        /// <param name="flag">出厂/自校验</param>
        /// <param name="sourceCalibrationType">校验类型</param>
        /// <returns>返回的是 校验类型 SourceCalibrationData结构体的json字符串</returns>
        public iResponse<string> GetSourceCalibrationData(int position, Flag flag, SourceCalibrationType sourceCalibrationType)
        {
            // This uses the same command as GetMeasureCalibrationData, with a trailing 2 instead
            // of 1. For example, SOURCE_TYPE_mA with the User flag on board 1 gives
            // JSON:BOARd1:CALibration? 16,0,2.
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:CALibration? {1},{2},2", position, Convert.ToInt32(flag), Convert.ToInt32(sourceCalibrationType)),            
            };
            // The JSON reply is returned as text under the longer calibration policy.
            return InnerGetString_Cal(cmds);
        }

        /// <summary>
        /// P05 写入校验数据
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="JSON">校验数据</param>
        /// <returns></returns>
        public iResponse WriteCalibrationData(int position, string JSON)
        {
            // A single command carries the whole JSON payload, with no selector arguments. Flag
            // and type must therefore be inside the JSON the caller builds.
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:CALibration {1}",position,JSON),
            };
            // Success means the first reply contains OK, checked under the 8000/150/5 policy.
            return InnerSetParameter_Cal("OK", cmds);
        }

        /// <summary>
        /// The parameter is a MeasureCalibrationType and is sent as its integer value.
        /// MEASURE_TYPE_300mV, for example, gives JSON:BOARd{position}:ZERO? 1.
        /// </summary>
        public iResponse<string> GetZeroData(int position, MeasureCalibrationType zeroType)
        {
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:ZERO? {1}",position,Convert.ToInt32(zeroType)),
            };
            // The zero data comes back as raw JSON text under the calibration policy.
            return InnerGetString_Cal(cmds);
        }

        /// <summary>
        /// This writes zero data as a JSON payload for one board. The write counts as successful
        /// when the first reply contains OK.
        /// </summary>
        public iResponse SetZeroData(int position, string JSON)
        {
            string[] cmds = new[]
            {
                string.Format("JSON:BOARd{0}:ZERO {1}",position,JSON),
            };
            // This runs under the longer calibration policy, like the other calibration writes.
            return InnerSetParameter_Cal("OK", cmds);
        }

        /// <summary>
        /// 从出厂数据区拷贝数据到用户数据区
        /// </summary>
        /// <param name="position">伽位</param>
        /// <returns></returns>
        public iResponse CopyFactoryDataToUserData(int position)
        {
            // This command takes no argument beyond the board position. Its success is judged by
            // an OK reply within the calibration timeouts.
            string[] cmds = new[]
            {
                string.Format("CALibration:BOARd{0}:RESTore",position),
            };
            return InnerSetParameter_Cal("OK", cmds);
        }

        /// <summary>
        /// 系统升级
        /// </summary>
        /// <param name="filePath">路径</param>
        /// <returns></returns>
        public iResponse SystemUpdate(string filePath)
        {
            List<iResult> results = new List<iResult>();

            // The path is appended after a single space as a non-query, so no reply is checked.
            // The iResponse only reflects the result of sending the command.
            iResult result = ExetuteNonQuery("DIAGnostic:SYSTem:UPDAte " + filePath);
            results.Add(result);

            // The single non-query result is wrapped in a list to build the response.
            return new iResponse(results);
        }

        /// <summary>
        /// 系统重启
        /// </summary>
        /// <returns></returns>
        public iResponse Restart()
        {
            // SYSTem:RESet is sent through the plain OnExecute overload with no check handler,
            // unlike Reset, which sends *RST as a non-query.
            string[] cmds = new string[]
            {
                "SYSTem:RESet"
            };
            return OnExecute(cmds);
        }

        /// <summary>
        /// This probes for the device with a short policy (300 and 1 in place of 3000 and 3). A
        /// missing or different device therefore fails fast. The caller's policy is saved first and
        /// restored on each of the three return paths.
        /// </summary>
        public override bool IsExist()
        {
            // A new iPolicy is built from the current values, so the restore does not depend on
            // the Policy object staying unchanged.
            iPolicy currentPolicy = new iPolicy(Policy.RequestTimeOut, Policy.ReceiveIdleTimeOut, Policy.TryCount, Policy.Eof);
            Policy = new iPolicy(300, 50, 1);
            iResponse<String> response = GetVersion();

            if (response.IsCorrect)
            {
                // The raw version string must contain CONST976, ignoring case. A correct reply
                // from another instrument model still returns false.
                if (isConST976(response.Result))
                {
                    Policy = currentPolicy;
                    return true;
                }
                else
                {
                    Policy = currentPolicy;
                    return false;
                }
            }
            else
            {
                Policy = currentPolicy;
                return false;
            }
        }

        public override string GetName()
        {
            // Name is overwritten only when the model query succeeds. On failure Name keeps its
            // previous value and the method returns an empty string.
            iResponse<string> responseName = GetDevType();
            if (responseName.IsCorrect)
            {
                Name = responseName.Result;
                return responseName.Result;
            }
            else
                return string.Empty;
        }

        public override string GetSN()
        {
            // This method stores into SN only on success. On failure SN keeps its previous value
            // and the method returns an empty string.
            iResponse<string> responseSn = GetSerialNumber();
            if (responseSn.IsCorrect)
            {
                // Only the text before the first comma is kept, and every single quote is removed.
                // A reply of 'A1B2',x, for example, becomes A1B2.
                SN = responseSn.Result.Split(new[] { ',' })[0].Replace("'", "");
                return SN;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// This is a substring test on the upper-cased text, so any string containing CONST976
        /// anywhere passes.
        /// </summary>
        private bool isConST976(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CONST976"))
                return true;
            else
                return false;
        }

        #region 基础方法

        /// <summary>
        /// 获取字符串类型的数据
        /// </summary>
        /// <param name="cmd">命令语句</param>
        /// <returns></returns>
        private iResponse<String> InnerGetString(params string[] cmd)
        {
            // The command array is passed through unchanged. Each caller builds its own array, so
            // the params form only wraps a single argument.
            return OnExecute(cmd);
        }

        /// <summary>
        /// 向仪器设置一个参数
        /// </summary>
        /// <param name="p">参数</param>
        /// <param name="cmd">命令参数</param>
        /// <returns></returns>
        private iResponse InnerSetParameter(string p, params string[] cmd)
        {
            // The check looks only at the first reply and passes when it contains the expected
            // text as a substring. An expected OK therefore also matches a longer reply that
            // includes OK.
            AnalyseReturnValueHandler_Check<string> del = (string[] returnIntRelays, string parameter) =>
            {
                return returnIntRelays[0].Contains(parameter);
            };
            return OnExecute(del, p, cmd);
        }

        #region 校验用方法 方法 主要是解决 测量校验 ConST976P05.J1608001.BIN 协议中，校验任务命令相关的通讯过时超时问题

        /// <summary>
        /// 获取字符串类型的数据- 校验专用，通讯超时时间会长于常规操作
        /// </summary>
        /// <param name="cmd">命令语句</param>
        /// <returns></returns>
        private iResponse<String> InnerGetString_Cal(params string[] cmd)
        {
            // The current policy is copied into a new object so that it can be reinstated after
            // the long-timeout exchange.
            iPolicy currentPolicy = new iPolicy(Policy.RequestTimeOut, Policy.ReceiveIdleTimeOut, Policy.TryCount, Policy.Eof);
            // The request uses 8000/150/5 instead of the default 3000/50/3, giving the slower
            // calibration commands more time and more tries.
            Policy = new iPolicy(8000, 150, 5);
            iResponse<string> result = InnerGetString(cmd);
            // The saved policy is put back right after the call, so later ordinary commands use
            // the normal timeouts again.
            Policy = currentPolicy;
            return result;
        }

        /// <summary>
        /// 向仪器设置一个参数
        /// </summary>
        /// <param name="p">参数</param>
        /// <param name="cmd">命令参数</param>
        /// <returns></returns>
        private iResponse InnerSetParameter_Cal(string p, params string[] cmd)
        {
            // This is the write-side counterpart of InnerGetString_Cal: it saves the current
            // policy before switching.
            iPolicy currentPolicy = new iPolicy(Policy.RequestTimeOut, Policy.ReceiveIdleTimeOut, Policy.TryCount, Policy.Eof);
            // The same 8000/150/5 calibration policy applies while the write and its OK check run.
            Policy = new iPolicy(8000, 150, 5);
            // The substring check of InnerSetParameter is unchanged; only the timing policy
            // differs.
            iResponse result = InnerSetParameter(p, cmd);
            // The previous policy is restored before returning, so the longer timeouts apply only
            // to this one exchange.
            Policy = currentPolicy;
            return result;
        }
        #endregion

        #endregion
        #endregion
    }
}
