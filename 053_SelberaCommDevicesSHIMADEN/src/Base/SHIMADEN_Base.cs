/*
 * Drives a temperature controller over an ASCII, character-framed protocol that runs on serial or
 * TCP links. Each operation builds a frame with GetCommandStr and sends it through OnExecute or
 * OnExecuteCheckError, which retry under ExecuteLock. Replies are checked by ResolveDataStr and
 * decoded by a per-call handler. ComParam is created only in Initialize, so Initialize (or Open)
 * must run before other commands. Initialize probes checksum mode and framing until SetComMode is
 * acknowledged, picks the register table by version string, and caches unit and decimal count.
 * Those cached values, plus IsLocalComm, BccCheck and IsSTX, shape every later frame and
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Devices.SHIMADEN.Data;

namespace Selbera.Comm.Devices.SHIMADEN.Base
{
    public class SHIMADEN_Base : BaseDevice
    {
        /// <summary>
        /// Every constructor ends with ConstructDefaultInfo, so the defaults, retry count and ASCII
        /// encoding apply whichever transport is chosen.
        /// </summary>
        public SHIMADEN_Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 采用Socket TCP/IP通信模式
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public SHIMADEN_Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        #region 构造函数
        /// <summary>
        /// 采用Serial串口通信模式
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public SHIMADEN_Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// 采用Serial串口通信模式 (9600, 8, StopBits.One, Parity.None)
        /// </summary>
        /// <param name="serialPortName"></param>
        public SHIMADEN_Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            this.ConstructDefaultInfo();
        }


        public SHIMADEN_Base(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }
        
        public SHIMADEN_Base(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }
        #endregion
        /// <summary>
        /// 初始化相关的默认参数
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Runs after the base constructor, so these defaults replace whatever the base set up.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "MAC3_shimax";
            // OnExecute and OnExecuteCheckError make one attempt plus this many retries, so 3
            // gives up to four sends per command.
            this.RetryCount = 3;
            
            // Frames and replies are built and parsed as ASCII text, so the encoding is set and
            // then pushed back to the client so it takes effect.
            this.CommInstance.Settings.Encoding = Encoding.ASCII;
            this.CommInstance.SetCommSettings(CommInstance.Settings);
        }

        #region properties


        private string _Version;
        private double _PWM;
        private bool _IsLocalComm;
        private SHIMADENCommParam _ComParam;
        /// <summary>
        /// Two characters written right after the start character of every frame; SetAddress
        /// changes it.
        /// </summary>
        private string _DeviceAddress = "01";
        // 缓存方式进行温度单位
        private Selbera.Domain.Unit _CurrentUnit = Selbera.Domain.Unit.unknown;
        /// <summary>
        /// 当前的温度单位（C,F）
        /// </summary>
        public virtual Selbera.Domain.Unit CurrentUnit
        {
            // Stays Unit.unknown until Initialize stores a unit read from the device; temperature
            // reads tag values with it and SetTargetTemperature converts into it.
            get { return _CurrentUnit; }
            set { _CurrentUnit = value; }
        }

        // 缓存方式进行获取小数位数
        private int _Decimals = -1;
        /// <summary>
        /// 当前的温度小数位数
        /// </summary>
        public virtual int Decimals
        {
            // -1 marks the count as unknown; HasDecimals refetches it from the device while it is
            // negative, and temperature methods refuse to run until it is at least 0.
            get { return _Decimals; }
            set { _Decimals = value; }
        }

        /// <summary>
        /// Changed only after a successful StartControl, Standby or SetControlModel, so it reflects
        /// the last acknowledged command, not a value read back.
        /// </summary>
        private ControlModel _ControlState = ControlModel.Standby;
        public virtual ControlModel ControlState
        {
            get { return _ControlState; }
            set { _ControlState = value; }
        }

        public virtual string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        public virtual double PWM
        {
            get { return _PWM; }
            set { _PWM = value; }
        }


        public virtual bool IsLocalComm
        {
            get { return _IsLocalComm;}
            set { _IsLocalComm = value; }
        }

        public SHIMADENCommParam ComParam
        {
            get { return _ComParam; }
            set { _ComParam = value; }
        }

        /// <summary>
        /// Selects framing characters for both building frames and finding the end of replies;
        /// Initialize sets it by probing.
        /// </summary>
        public bool IsSTX = false;

        /// <summary>
        /// Initialize overwrites this with the first mode the device acknowledges; it decides both
        /// how GetBccCode sums and whether a BCC is appended or checked.
        /// </summary>
        public BccCheckMode BccCheck = BccCheckMode.ADD  ;

        public virtual char StartCharacter
        {
            get
            {
                // With IsSTX false a frame starts with '@' (0x40) and ends with ':' (0x3A); with
                // it true, STX (0x02) and ETX (0x03) are used instead.
                return this.IsSTX ? (char)0x02 : (char)0x40;
            }
        }

        public virtual char EndCharacter
        {
            get
            {
                return this.IsSTX ? (char)0x03 : (char)0x3A;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Finds a working protocol setting by trial, then loads the register table and caches unit
        /// and decimals.
        /// </summary>
        public override void Initialize()
        {
            ComParam = new SHIMADENCommParam();

            // Enum.GetValues returns the modes sorted by value, so Defect, XOR, ADD and
            // ADD_Reverse are tried in that order, each first with '@' framing and then with STX
            // framing. If none is acknowledged the loop ends with BccCheck at ADD_Reverse, IsSTX
            // true and ComParam still the fresh instance.
            foreach (BccCheckMode mode in Enum.GetValues(typeof(BccCheckMode)))
            {
                IsSTX = false;
                var bIsCorrect = false;

                BccCheck = mode;

                // SetComMode is used as the probe because OnExecuteCheckError only succeeds on a
                // reply whose status is "00".
                bIsCorrect = SetComMode().IsCorrect;
                if (!bIsCorrect)
                {
                    IsSTX = true;
                    bIsCorrect = SetComMode().IsCorrect;
                }
                if (bIsCorrect)
                {
                    // The version is read with the addresses of the fresh ComParam, before the
                    // table is chosen from it.
                    this.GetVersion();

                    ComParam.Initialize();
                    // GetVersion always returns a string, so Length is safe; an empty version
                    // falls back to the "SR23" table.
                    if (Version.Length > 0)
                    {
                        ComParam = ComParam.GetDeciceAddresses(Version);
                    }
                    else
                    {
                        ComParam = ComParam.GetDeciceAddresses("SR23");
                    }


                    // Unit and decimals are read with the newly chosen table; a failed read leaves
                    // the cached value at unknown or -1.
                    iResponse<Unit> iTemperatureUnit = GetTemperatureUnit();
                    if (iTemperatureUnit.IsCorrect)
                        this.CurrentUnit = iTemperatureUnit.Result;

                    iResponse<int> iDecimals = GetDecimals();
                    if (iDecimals.IsCorrect)
                        this.Decimals = iDecimals.Result;
                    // Stops probing at the first mode and framing that worked, keeping BccCheck
                    // and IsSTX as they are.
                    break;
                }
            }
        }
        /// <summary>
        /// Same probing as Initialize(), except the register table is seeded from the caller's list
        /// before the version lookup.
        /// </summary>
        public void Initialize(List<SHIMADENCommParam> commParams)
        {
            ComParam = new SHIMADENCommParam();
            foreach (BccCheckMode mode in Enum.GetValues(typeof(BccCheckMode)))
            {
                IsSTX = false;
                var bIsCorrect = false;

                BccCheck =  mode;

                bIsCorrect = SetComMode().IsCorrect;
                if (!bIsCorrect)
                {
                    IsSTX = true;
                    bIsCorrect = SetComMode().IsCorrect;
                }
                if (bIsCorrect)
                {
                    this.GetVersion();

                    ComParam.Initialize(commParams);
                    if (Version.Length > 0)
                    {
                        ComParam = ComParam.GetDeciceAddresses(Version);
                    }
                    else
                    {
                        ComParam = ComParam.GetDeciceAddresses("SR23");
                    }

                    iResponse<Unit> iTemperatureUnit = GetTemperatureUnit();
                    if (iTemperatureUnit.IsCorrect)
                        this.CurrentUnit = iTemperatureUnit.Result;

                    iResponse<int> iDecimals = GetDecimals();
                    if (iDecimals.IsCorrect)
                        this.Decimals = iDecimals.Result;
                    break;
                }
            }
        }

        public bool Open(List<SHIMADENCommParam> commParams)
        {
            // Initialize runs only when the connection reports open, so on false no probing has
            // happened and ComParam is unchanged.
            this.CommInstance.Connect();
            if (this.CommInstance.IsOpen)
            {
                this.Initialize(commParams);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 读取控制器的版本信息，如：SR23 100 CB
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            return this.GetVersion();
        }

        public virtual string GetVersion()
        {
            this.CheckModeToCommunicationMode();
            // The version is spread over four registers, each read separately with its own frame.
            byte[] byAddress = { this.ComParam.VersionFirstAddress, this.ComParam.VersionSecondAddress, this.ComParam.VersionThirdAddress, this.ComParam.VersionFourthAddress };
            AnalyseReturnValueHandler_Byte<string> analyseHandler = (byte[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 0)
                    return false;
                // Reverses the two value bytes so the high byte comes first, then decodes them as
                // ASCII, giving up to two characters per register.
                Array.Reverse(returnValue);
                result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);
                return true;
            };
            // Cleared first so a repeated call does not append to the earlier result.
            Version = "";
            foreach (byte item in byAddress)
            {
                byte[] cmd = this.GetCommandStr(true, item );
                iResponse<string> response = this.OnExecute<string>(analyseHandler, cmd);
                // A register that fails after all retries is skipped, so the result can be shorter
                // or empty without any error being reported.
                if (response.IsCorrect)
                    Version += response.Result;
            }

            return Version;
        }
        
        public override bool IsExist()
        {
            // Success means the device replied with status "00" to a write of 0 at SVNo1Address.
            var response = this.SetSVNo1();

            return response.IsCorrect;
        }

        public void SetAddress(string address)
        {
            // Single-character addresses are zero-padded, e.g. "5" becomes "05"; any other length,
            // including empty, is used as given.
            if (address.Length == 1)
                _DeviceAddress = "0"+address;
            else
                _DeviceAddress = address;
        }


        /// <summary>
        /// 得到数据部 (ASCII化后的，如1-->31),如果是读的话，只返回数据点个数
        /// </summary>
        /// <param name="isRead"></param>
        /// <param name="count">最大16个数据</param>
        /// <param name="data"></param>
        /// <returns></returns>
        protected byte[] GetDataBytes(bool isRead, byte count, short data)
        {
            // count is 1 to 16 and is sent as count-1 in one hex digit, so count 1 gives "0" and
            // 16 gives "f".
            if (isRead)
            {
                return Encoding.ASCII.GetBytes((count - 1).ToString("x1"));
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append((count - 1).ToString("x1"));
                sb.Append(',');
                // "x4" on a short uses its 16-bit two's complement, so -5 becomes "fffb" and 253
                // becomes "00fd"; with count 1 the block for 253 is "0,00FD" after upper-casing.
                sb.Append((data).ToString("x4"));
                return Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
            }
        }

        //STX（0x02） & 设备地址 & ‘1’ & ‘W’ & 通道号 & 写入数据个数 & ‘，’ & 数据 & ‘ ‘ & BCC & ETX（0x03） & CR
        //STX（0x02）                       2 位
        //一般命令块                       10 位
        //数据块                               4 位
        //BCC                              2 位  (从STX到ETX之间的所有数据的“加法模式反向”0.)
        //ETX（0x03）                       1 位
        //CR（0x0d）                        1 位
        protected byte[] GetCommandStr(bool isRead, ushort cmdCode, byte[] data)
        {
            // Builds start char, address, '1', R or W, four hex digits of cmdCode, the data block
            // and end char, then BCC and CR. For example, address "01", read, cmdCode 0x0100 and
            // data "0" give "@011R01000:" followed by the BCC in ADD mode.
            StringBuilder sb = new StringBuilder();

            sb.Append(this.StartCharacter);
            sb.Append(_DeviceAddress);
            sb.Append("1");
            sb.Append(isRead ? "R" : "W");
            sb.Append(cmdCode.ToString("X4").ToUpper());
            // 数据格式化必须是 Ascii
            sb.Append(System.Text.Encoding.ASCII.GetString(data, 0, data.Length));
            sb.Append(EndCharacter);


            // The BCC covers every character from the start character through the end character,
            // after upper-casing; ToUpper leaves '@', ':', STX and ETX unchanged.
            var baStr = System.Text.Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
            byte bcc = GetBccCode(baStr, baStr.Length);
            // In Defect mode no BCC is sent, so the end character is followed directly by CR.
            if (this.BccCheck  != BccCheckMode.Defect)
                sb.Append(bcc.ToString("X2").ToUpper());
            // CR closes every frame whatever the mode.
            sb.Append('\r');
            return Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
        }

        private byte GetBccCode(byte[] buffer,int length)
        {
            byte b = 0;
            int sum = 0;
            // XOR starts at index 1, so the start character is left out, while the ADD modes below
            // sum from index 0 and include it.
            if (BccCheck == BccCheckMode.XOR)
            {
                for (int i = 1; i < length; i++)
                {
                    sum ^= buffer[i];
                }
            }
            else if (BccCheck == BccCheckMode.ADD || BccCheck == BccCheckMode.ADD_Reverse)
            {
                for (int i = 0; i < length; i++)
                {
                    // The sum may exceed 255; only its low byte is kept by the cast below.
                    sum += buffer[i];
                }
            }
            // In Defect mode neither loop runs and the value stays 0, but callers neither send nor
            // compare it then.
            b = (byte)sum;
            if (BccCheck == BccCheckMode.ADD_Reverse)
            {
                // ~(b - 1) equals the two's complement negation of b: a low byte of 0x34 gives
                // ~0x33 = 0xCC, and 0x34 + 0xCC wraps to 0; b = 0 gives 0.
                b = (byte)~(b - 1); // C 反码   Cを10進数に変換し、１を減らし、１０ｂ進に変換し、この値を２進数に変換し1 の補数を計算する。
            }
            return b;
        }

        protected byte[] GetCommandStr(bool isRead, ushort cmdCode)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this.StartCharacter);
            sb.Append(_DeviceAddress);
            sb.Append("1");
            sb.Append(isRead ? "R" : "W");
            sb.Append(cmdCode.ToString("X4").ToUpper());
            // Uses the read-form data block for count 1, so a read sends "0" and a write sends
            // "0,0000".
            sb.Append(System.Text.Encoding.ASCII.GetString(this.GetDataBytes(isRead, 1, 0), 0, this.GetDataBytes(isRead, 1, 0).Length));
            sb.Append(EndCharacter);


            var baStr = System.Text.Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
            byte bcc = this.GetBccCode(baStr, baStr.Length);
            if (this.BccCheck != BccCheckMode.Defect)
                sb.Append(bcc.ToString("X2").ToUpper());
            sb.Append('\r');
            return Encoding.ASCII.GetBytes(sb.ToString().ToUpper());
        }

        public bool ResolveDataStr(byte[] dataBuf, out byte[] valueBuf)
        {
            // Defaults to two zero bytes so callers get a usable buffer even when false is
            // returned.
            valueBuf = new byte[2];
            try
            {
                string strValue = string.Empty;
                string dataStr = System.Text.Encoding.ASCII.GetString(dataBuf, 0, dataBuf.Length);
                // The end character splits the payload from the trailing BCC and CR; replies
                // without it are rejected.
                int ndx = dataStr.IndexOf(EndCharacter);
                if (ndx < 0)
                {
                    return false;
                }
                // Needs at least one character after the end character; with fewer than two BCC
                // digits, Substring throws and the outer catch returns false.
                if (dataStr.Length >= ndx + 2)// + CR
                {
                    byte bcc1 = 0;
                    if (this.BccCheck != BccCheckMode.Defect)
                        bcc1 = Convert.ToByte(dataStr.Substring(ndx + 1, 2), 16);
                    // Recomputed over the raw reply up to and including the end character, the
                    // same span GetCommandStr sums on sending.
                    byte bcc2 = GetBccCode(dataBuf, ndx + 1);

                    if (this.BccCheck != BccCheckMode.Defect)
                    {
                        if (bcc1 != bcc2)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }

                // Reply layout matches the request: index 4 holds 'R' or 'W' and indexes 5–6 hold
                // the two-character status, where "00" means success.
                if (!string.IsNullOrEmpty(dataStr) && dataStr.Length >= 7)
                {
                    byte charR = dataBuf[4];
                    string result = dataStr.Substring(5, 2);
                    if (result.Equals("00", StringComparison.OrdinalIgnoreCase))
                    {
                        if (charR == 'R')
                        {
                            // The value sits between the first comma and the end character; a read
                            // reply without a comma leaves strValue empty and returns false.
                            int dataBegin = dataStr.IndexOf(',') + 1;

                            if (dataBegin > 0)
                            {
                                strValue = dataStr.Substring(dataBegin, ndx - dataBegin);
                                try
                                {
                                    // Parses the value as signed 16-bit hex, so "FFFB" becomes -5,
                                    // then stores it as BitConverter bytes that handlers read back
                                    // with BitConverter.ToInt16.
                                    valueBuf = BitConverter.GetBytes(Convert.ToInt16(strValue, 16));
                                }
                                catch
                                {
                                    // Text that is not 16-bit hex is passed on as its raw ASCII
                                    // bytes instead.
                                    valueBuf = Encoding.ASCII.GetBytes(strValue);
                                }
                            }
                        }
                        else if (charR == 'W')
                        {
                            // An acknowledged write carries no value, so success is reported with
                            // a zero buffer.
                            valueBuf = new byte[2];
                            return true;
                        }
                    }
                    // Reached for a read with a value; any other status, or an unknown command
                    // letter, falls through to false.
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte[] cmd)
        {
            // ExecuteLock keeps concurrent callers from interleaving frames and replies on the
            // shared link.
            lock (ExecuteLock)
            {
                List<iResult> responses = new List<iResult>();
                iErrorCode error = new iErrorCode();
                int retry = 0;

                while (true)
                {
                    iResult response = this.Execute(new iBinaryCommand ( cmd ), this.Policy);
                    // Every attempt's raw result is kept so the returned response carries the
                    // whole retry history.
                    responses.Add(response);
                    T value;
                    byte[] bData;
                    
                    // A reply must pass frame, BCC and status checks before the handler sees its
                    // value; either failure counts as an attempt and is retried.
                    if (ResolveDataStr(response.Data, out bData))
                    {
                        if (analyseReturnValue(bData, out value))
                            return new iResponse<T>(responses, value);
                        // Only the latest error is kept, so the final response reports why the
                        // last attempt failed.
                        error = new iErrorCode("1", "analyseReturnValue方法解析错误,返回值：" + Encoding.ASCII.GetString(response.Data, 0, response.Data.Length));
                    }
                    else
                        error = new iErrorCode("1", "ResolveDataStr方法解析错误");

                    // With RetryCount 3, attempts 1–4 run and the loop breaks after the fourth
                    // failure.
                    retry++;
                    if (retry > this.RetryCount)
                    {
                        break;
                    }
                    // Waits a fixed 500 ms between attempts, unlike the OnExecuteCheckError
                    // overloads, which use RetryTimeSpan.
                    System.Threading.Thread.Sleep(500);
                }

                return new iResponse<T>(responses, error);
            }
        }


        protected iResponse OnExecuteCheckError(byte[] cmd)
        {
            // Used for writes: success depends only on the status field, not on ResolveDataStr or
            // the BCC.
            lock (ExecuteLock)
            {
                List<iResult> responses = new List<iResult>();
                iErrorCode error = new iErrorCode();
                int retry = 0;

                while (true)
                {
                    iResult response = this.Execute(new iBinaryCommand(cmd), this.Policy);
                    responses.Add(response);
                    if (response.IsCorrect)
                    {
                        bool result = false;
                        try
                        {
                            string src = Encoding.ASCII.GetString(response.Data);
                            // Indexes 5–6 hold the status; a reply shorter than 7 characters
                            // throws, the catch swallows it and the attempt is retried.
                            string errValue = src.Substring(5, 2);
                            // Only "00" ends the loop; a status not listed here keeps the previous
                            // error, which stays the empty iErrorCode if nothing else was set.
                            switch (errValue)
                            {
                                case "00":
                                    result = true;
                                    break;
                                case "01":
                                    error = new iErrorCode("01", "硬件错误");
                                    break;
                                case "07":
                                    error = new iErrorCode("07", "格式错误");
                                    break;
                                case "08":
                                    error = new iErrorCode("08", "命令或数据的数量错误");
                                    break;
                                case "09":
                                    error = new iErrorCode("09", "数据错误");
                                    break;
                                case "0A":
                                    error = new iErrorCode("0A", "执行命令错误");
                                    break;
                                case "0B":
                                    error = new iErrorCode("0B", "写模式错误");
                                    break;
                                case "0C":
                                    error = new iErrorCode("0C", "其他或操作错误");
                                    break;

                            }
                        }
                        catch
                        {
                        }
                        if (result)
                            return new iResponse(responses);
                    }
                    retry++;
                    if (retry > this.RetryCount)
                    {
                        break;
                    }
                    // Waits RetryTimeSpan between attempts, as set on the base device.
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }

                return new iResponse(responses, error);
            }
        }

        /// <summary>
        /// Leaves all reply validation to the callback; on final failure the error is the empty
        /// iErrorCode, with only the collected results to explain it.
        /// </summary>
        protected iResponse OnExecuteCheckError(AnalyseReturnValueHandler_Byte analyseReturnValue, byte[] cmd)
        {
            lock (ExecuteLock)
            {
                List<iResult> responses = new List<iResult>();
                iErrorCode error = new iErrorCode();
                int retry = 0;

                while (true)
                {
                    iResult response = this.Execute(new iBinaryCommand(cmd), this.Policy);
                    responses.Add(response);
                    if (response.IsCorrect && analyseReturnValue(response.Data))
                        return new iResponse(responses);
                    retry++;
                    if (retry > this.RetryCount)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }

                return new iResponse(responses, error);
            }
        }

        public virtual iResponse<Temperature> GetCurrentSetTemperature()// 现在设定温度
        {
            this.CheckModeToCommunicationMode();
            // Fails at once, without sending, when the decimal count is still unknown and cannot
            // be read, since the raw value cannot be scaled.
            if (!this.HasDecimals())
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            byte[] cmd = this.GetCommandStr(true, this.ComParam.GetCurrentSetTemperatureAddress);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                // Raw register values are fixed-point: 253 with Decimals 1 gives 25.3 in
                // CurrentUnit.
                double resultTemperature = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, this.Decimals);
                result = new Temperature(resultTemperature, this.CurrentUnit);
                return true;
            };
            iResponse<Temperature> response = this.OnExecute(handler, cmd);
            return response;
        }


        public virtual iResponse<Temperature> GetSetTargetTemperatureLow()//目标温度下限值
        {
            this.CheckModeToCommunicationMode();
            if (!this.HasDecimals())
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            byte[] cmd = this.GetCommandStr(true, this.ComParam.SetTargetTemperatureLowAddress);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                double resultTemperature = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, this.Decimals);
                result = new Temperature(resultTemperature, this.CurrentUnit);
                return true;
            };
            iResponse<Temperature> response = this.OnExecute(handler, cmd);
            return response;
        }

        public virtual iResponse<Temperature> GetSetTargetTemperatureHign()//目标温度上限值
        {
            this.CheckModeToCommunicationMode();
            if (!this.HasDecimals())
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            byte[] cmd = this.GetCommandStr(true, this.ComParam.SetTargetTemperatureHignAddress);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                double resultTemperature = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, this.Decimals);
                result = new Temperature(resultTemperature, this.CurrentUnit);
                return true;
            };
            iResponse<Temperature> response = this.OnExecute(handler, cmd);
            return response;
        }

        /// <summary>
        /// 设定目标温度
        /// </summary>
        /// <param name="targetT"></param>
        /// <returns></returns>
        public virtual iResponse SetTargetTemperature(Temperature targetT)
        {
            this.CheckModeToCommunicationMode();
            if (!this.HasDecimals())
                return new iResponse(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            // Converts to the device's unit and scales to fixed-point: 25.3 with Decimals 1 gives
            // 253, sent as "0,00FD". Convert.ToInt16 rounds, and throws OverflowException when the
            // scaled value is outside -32768..32767.
            Int16 t = Convert.ToInt16(targetT.ToUnit(this.CurrentUnit).Value * Math.Pow(10, this.Decimals));
            byte[] cmd = this.GetCommandStr(false, this.ComParam.SetTargetTemperatureAddress, this.GetDataBytes(false, 1, Convert.ToInt16(t)));
            return this.OnExecuteCheckError(cmd);
        }


        public virtual iResponse<Temperature> GetCurrentTemperature()//温度测量值
        {
            this.CheckModeToCommunicationMode();
            if (!this.HasDecimals())
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            byte[] cmd = this.GetCommandStr(true, this.ComParam.GetCurrentTemperatureAddress);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                double resultTemperature = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, this.Decimals);
                result = new Temperature(resultTemperature, this.CurrentUnit);
                return true;
            };
            iResponse<Temperature> response = this.OnExecute(handler, cmd);
            return response;
        }

        public virtual iResponse StartControl()
        {
            this.CheckModeToCommunicationMode();
            // Writes ComParam.StartControl to the control register; ControlState changes only if
            // the device answers "00".
            byte[] cmd = this.GetCommandStr(false, this.ComParam.ControlAddress, this.GetDataBytes(false, 1, this.ComParam.StartControl));
            iResponse response = this.OnExecuteCheckError(cmd);
            if (response.IsCorrect)
                this.ControlState = ControlModel.Auto;

            return response;
        }

        /// <summary>
        /// 停止工作
        /// </summary>
        /// <returns></returns>

        public virtual iResponse Standby()
        {
            this.CheckModeToCommunicationMode();
            // Writes ComParam.Standby to the same control register as StartControl.
            byte[] cmd = this.GetCommandStr(false, this.ComParam.ControlAddress, this.GetDataBytes(false, 1, this.ComParam.Standby));
            iResponse response = this.OnExecuteCheckError(cmd);
            if (response.IsCorrect)
                this.ControlState = ControlModel.Standby;
            return response;
        }

        public virtual iResponse SetComMode()
        {
            // Writes 1 to the communication-mode register; Initialize also uses this as its probe
            // for a working protocol setting.
            byte[] cmd = this.GetCommandStr(false, this.ComParam.ComModeAddress, this.GetDataBytes(false, 1, 1));
            iResponse response = this.OnExecuteCheckError(cmd);
            // A false IsLocalComm lets CheckModeToCommunicationMode skip resending this command
            // before later operations.
            if (response.IsCorrect)
                this.IsLocalComm = false;
            return response;
        }

        public virtual iResponse SetUnComMode()
        {
            // Writes 0 to the same register, and sets IsLocalComm so the next command first
            // resends SetComMode.
            byte[] cmd = this.GetCommandStr(false, this.ComParam.ComModeAddress, this.GetDataBytes(false, 1, 0));
            iResponse response = this.OnExecuteCheckError(cmd);
            if (response.IsCorrect)
                this.IsLocalComm = true;
            return response;
        }


        public virtual bool CheckModeToCommunicationMode()
        {
            // Callers ignore the result, so a failed switch still lets the following command be
            // sent.
            if (IsLocalComm)
            {
                return this.SetComMode().IsCorrect;
            }
            return true;
        }

        public virtual iResponse<Unit> GetTemperatureUnit()
        {
            this.CheckModeToCommunicationMode();
            byte[] cmd = this.GetCommandStr(true, this.ComParam.UnitAddress);
            AnalyseReturnValueHandler_Byte<Unit> handler = (byte[] returnValue, out Unit result) =>
            {
                // Any value other than 0, 1 or 3 still counts as success but returns unknown,
                // which Initialize then caches.
                result = TemperatureUnit.unknown;
                if (returnValue.Length == 0)
                    return false;
                Int16 v = BitConverter.ToInt16(returnValue, 0);
                if (v == 0)
                    result = TemperatureUnit.C;
                else if (v == 1)
                    result = TemperatureUnit.F;
                else if (v == 3)
                    result = TemperatureUnit.K;
                return true;
            };
            iResponse<Unit> response = this.OnExecute(handler, cmd);
            return response;
        }
        protected bool HasDecimals()
        {
            // Only a negative, not-yet-known count triggers a device read; once cached it is never
            // refreshed here.
            if (this.Decimals < 0)
            {
                iResponse<int> iDecimals = this.GetDecimals();
                if (iDecimals.IsCorrect)
                    this.Decimals = iDecimals.Result;
            }
            return this.Decimals >= 0;
        }

        public virtual iResponse<int> GetDecimals()
        {
            this.CheckModeToCommunicationMode();
            byte[] cmd = this.GetCommandStr(true, this.ComParam.DecimalsAddress);
            AnalyseReturnValueHandler_Byte<int> handler = (byte[] returnValue, out int result) =>
            {
                result = 0;
                if (returnValue.Length == 0)
                    return false;
                // The raw register value is returned as the count of decimal places, unvalidated.
                result = BitConverter.ToInt16(returnValue, 0);
                return true;
            };
            iResponse<int> response = this.OnExecute(handler, cmd);
            return response;
        }

        public virtual iResponse SetControlModel(ControlModel model)
        {
            this.CheckModeToCommunicationMode();
            // The enum's integer value is written, e.g. Standby gives 2, sent as "0,0002".
            byte[] cmd = this.GetCommandStr(false, this.ComParam.ControlModelAddress, this.GetDataBytes(false, 1, (Int16)model));
            iResponse response = this.OnExecuteCheckError(cmd);
            if (response.IsCorrect)
                this.ControlState = ControlModel.Manual;
            return response;
        }

        public virtual iResponse SetPWM(double speed)
        {
            this.CheckModeToCommunicationMode();
            // Clamped to 0–100 before scaling, so out-of-range input is silently limited.
            if (speed < 0)
                speed = 0;
            else if (speed > 100)
                speed = 100;
            // One decimal place of fixed-point: 42.5 becomes 425, sent as "0,01A9".
            Int16 t = Convert.ToInt16(speed * Math.Pow(10, 1));
            byte[] cmd = this.GetCommandStr(false, this.ComParam.PWMAddress, this.GetDataBytes(false, 1, t));
            iResponse response = this.OnExecuteCheckError(cmd);
            // Stores the clamped value, so PWM can differ from the value passed in.
            if (response.IsCorrect)
                this.PWM = speed;
            return response;
        }


        public virtual iResponse SetSVNo1()
        {
            this.CheckModeToCommunicationMode();
            // Writes 0 to SVNo1Address; IsExist relies on this write being acknowledged.
            byte[] cmd = this.GetCommandStr(false, ComParam.SVNo1Address, this.GetDataBytes(false, 1, 0));
            iResponse response = this.OnExecuteCheckError(cmd);
            return response;
        }

        public virtual iResponse<int> GetComKind()
        {
            this.CheckModeToCommunicationMode();
            byte[] cmd = this.GetCommandStr(true, this.ComParam.ComKindAddress);
            AnalyseReturnValueHandler_Byte<int> handler = (byte[] returnValue, out int result) =>
            {
                result = 0;
                if (returnValue.Length == 0)
                    return false;
                // Returns the raw 16-bit register value without interpreting it.
                result = BitConverter.ToInt16(returnValue, 0);
                return true;
            };
            iResponse<int> response = this.OnExecute(handler, cmd);
            return response;
        }

        #endregion
    }
}
