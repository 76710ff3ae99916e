/*
 * Drives a GaltaRex pressure instrument over a serial or network link through the ConSTBaseDevice
 * base, which supplies Execute and AnalyseResult. Each operation sends one text command, such as
 * OVER, ONUM, MRMD or OUNIT, as a read or a write, and AnalyseResult yields the reply fields and
 * an error code, which the operation then checks or converts. Every operation repeats that step in
 * a loop: one first attempt plus RetryCount retries, sleeping RetryTimeSpan between them, with
 * each attempt's raw result kept in the returned response. Device error codes get their messages
 * from FaultIDConverter, unit names come from UnitIDConverter, and IsExist identifies the device
 * from its OTYPE reply.
 */
namespace Selbera.Comm.Devices
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using Selbera.Comm.Commander;
    using Selbera.Comm.Commander.ConST;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data;
    using Selbera.Comm.Data.GaltaRex;
    using Selbera.Comm.Devices.Interface;
    using Selbera.Comm.Data.Common;
    using Selbera.Domain;
    using Selbera.Domain.Mechanics;

    [Serializable()]
    public class GaltaRex : ConSTBaseDevice, IVersionReadable, IVersionStringReadable,
                             IDevTypeModifiable,
                             ISerialNumberModifiable,
                             IManufactureDateModifiable,
                             IContinuousUploadable,
                             IKeyboardLockable,
                             IPressureMeasurementReadable, IPressureRangeReadable,
                             IPressureUnitModifiable, IPressureZeroable
    {
        #region 构造函数
        /// <summary>
        /// Every constructor ends in ConstructDefaultInfo, so address, terminator, retry settings
        /// and default link settings are the same whatever transport is chosen.
        /// </summary>
        public GaltaRex(System.Net.IPAddress ipAddress,int port,bool isConnectionOriented)
            :base(ipAddress,port,isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }
        public GaltaRex(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }
        public GaltaRex(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// With only a port name, the link is opened with the same 9600 baud, 8 data bits, two stop
        /// bits and no parity that ConstructDefaultInfo registers as defaults.
        /// </summary>
        public GaltaRex(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true,
                                                                 9600, 8,
                                                                 StopBits.Two, Parity.None))
        {
            this.ConstructDefaultInfo();
        }
        public GaltaRex(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }
        public GaltaRex(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// Runs after the base constructor, so these assignments replace whatever the base may have
        /// set for the same properties.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, two stop bits and no parity as this device's
            // default link settings.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false,
                                                                            false,
                                                                            true,
                                                                            9600,
                                                                            8,
                                                                            StopBits.Two,
                                                                            Parity.None));
            // Name is the runtime type name, so a subclass reports its own class name through
            // GetName.
            this.Name = GetType().Name;
            this.SN = String.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();

            this.Prefix = String.Empty;
            this.Address = 255;
            this.CmdPostfixs = new char[] { '\r' };
            // RetryCount 0 means each operation below makes exactly one attempt; with RetryCount 2
            // it would make three, sleeping 300 ms (RetryTimeSpan, passed to Thread.Sleep) before
            // the second and the third.
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;
        }
        #endregion

        #region IVersionReadable 成员
        /// <summary>
        /// Reads the firmware version as an iVersion and flags it with Fault3001 when the prefix is
        /// not one isGaltaRex accepts. The parsed version is still returned alongside that error.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            #region 命令定义
            string cmd = "OVER";
            #endregion

            // resultList gathers every attempt's raw iResult, so the response shows how many tries
            // were made.
            List<iResult> resultList = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt=0;
            while (true)
            {
                iResult result = Execute(RWMark.R, cmd);
                resultList.Add(result);
                // The branch below reads values[0] to values[2], so it relies on a successful
                // AnalyseResult yielding at least three fields.
                if (AnalyseResult(out values, out ec, result, cmd, 6,3,3))
                {
                    // returns 9 letters：prefix，V，3 numbers，d，“.”，2 numbers，a-z
                    // example:
                    // SELVENO2006V000.00a [SELVENO2008V...]
                    string prefix = String.Empty;
                    // Model codes "06" and "08" are both reported as SELVENO2008, so a "06" device
                    // never yields a SELVENO2006 prefix here.
                    if (values[0] == "06" || values[0] == "08")
                        prefix = "SELVENO2008";
                    else
                        prefix = values[0];
                    // For example, values "08", "000", "00a" give "SELVENO2008V000.00a" before
                    // conversion.
                    iVersion answer = iAnalyzer.SELVENOVersionToiVersion(prefix + "V" + values[1] + "." + values[2]);
                    if (isGaltaRex(answer.Prefix))
                        return new iResponse<iVersion>(resultList, answer);
                    else
                        return new iResponse<iVersion>(resultList, iErrorCode.Fault3001,answer);
                }
                else
                {
                    // Reached only when AnalyseResult fails; retryCnt counts failed attempts, so
                    // the loop stops once it exceeds RetryCount, and ec keeps the last attempt's
                    // error.
                    retryCnt++;
                    if (retryCnt > this.RetryCount)
                        break;
                    else
                        Thread.Sleep(this.RetryTimeSpan);
                }
            }
            #endregion
            // After every attempt fails, iVersion.Empty is returned with the last error code and
            // all raw results.
            return new iResponse<iVersion>(resultList, ec, iVersion.Empty);
        }

        /// <summary>
        /// Sends the same OVER query as GetiVersion but returns the assembled text as is, without
        /// iVersion conversion or a model check, so a reply from another model still counts as
        /// success.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            #region 命令定义
            string cmd = "OVER";
            #endregion

            List<iResult> resultList = new List<iResult>();
            string[] values = new string[] { };
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                iResult result = Execute(RWMark.R, cmd);
                resultList.Add(result);
                if (AnalyseResult(out values, out ec, result, cmd, 6, 3, 3))
                {
                    // returns 9 letters：prefix，V，3 numbers，d，“.”，2 numbers，a-z
                    // example:
                    // SELVENO2008V000.00a
                    string prefix = String.Empty;
                    // As in GetiVersion, 06 and 08 both become SELVENO2008, and any other code is
                    // used as the prefix text itself.
                    if (values[0] == "06" || values[0] == "08")
                        prefix = "SELVENO2008";
                    else
                        prefix = values[0];
                    string answer = prefix + "V" + values[1] + "." + values[2];
                    return new iResponse<string>(resultList, answer);
                }
                else
                {
                    retryCnt++;
                    if (retryCnt > this.RetryCount)
                        break;
                    else
                        Thread.Sleep(this.RetryTimeSpan);
                }
            }
            #endregion
            // Failure returns an empty string rather than partial text.
            return new iResponse<string>(resultList, ec, String.Empty);
        }
        #endregion

        #region IDevTypeModifiable 成员

        /// <summary>
        /// Reads the device type string; IsExist depends on this and passes its result to
        /// isGaltaRex.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            #region 命令定义
            string cmd = "OTYPE";
            #endregion
            List<iResult> resultList = new List<iResult>();
            string values = string.Empty;
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                iResult result = Execute(RWMark.R, cmd);
                resultList.Add(result);
                if (AnalyseResult(out values, out ec, result, cmd,4,3))
                    //返回的DevType格式是XXXXXXXX，8个ASCII字符组成的字符串。例如F600
                    return new iResponse<string>(resultList, values);
                else
                {
                    retryCnt++;
                    if (retryCnt > this.RetryCount)
                        break;
                    else
                        Thread.Sleep(this.RetryTimeSpan);
                }
            }
            #endregion
            // On failure the response still carries the text AnalyseResult last wrote to values,
            // unlike GetSerialNumber, which returns no content.
            return new iResponse<string>(resultList, ec, values);
        }

        /// <summary>
        /// Declared obsolete as an error, so a direct call on a GaltaRex fails to compile; a call
        /// through IDevTypeModifiable still compiles and gets an empty iResponse without anything
        /// being sent.
        /// </summary>
        [Obsolete("GaltaRex不可设置设备类型",true)]
        public iResponse SetDevType(string type)
        {
            return new iResponse();
        }
        #endregion

        #region ISerialNumberModifiable 成员

        public iResponse<string> GetSerialNumber()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            #region 命令定义
            string cmd = "ONUM";
            #endregion
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                iResult result = Execute(RWMark.R, cmd);
                resultList.Add(result);
                String answer = String.Empty;
                if (AnalyseResult(out answer, out ec, result, cmd,4,3))
                    //出厂编号一般用于跟踪，其数值与仪表的出厂时间或其他信息有对应关系。今后管理时可能会导致不便。字符类型为字母、数字。长度小于等于20
                    return new iResponse<string>(resultList, answer);
                else
                {
                    retryCnt++;
                    if (retryCnt > this.RetryCount)
                        break;
                    else
                        Thread.Sleep(this.RetryTimeSpan);
                }
            }
            #endregion
            // No serial number is attached on failure, only the raw results and the last error
            // code.
            return new iResponse<string>(resultList, ec);
        }

        public iResponse SetSerialNumber(string code)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            #region 命令定义
            string cmd = "ONUM";
            #endregion
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                // The code is sent unchanged, with no length or character check here.
                iResult result = Execute(RWMark.W, cmd,code);
                resultList.Add(result);
                string answer = String.Empty;
                if (AnalyseResult(out answer, out ec, result, cmd,4,3))
                {
                    // A reply that parses but lacks OK counts as a refusal: ec becomes Fault3002
                    // and the command is sent again while retries remain, since the retry step
                    // below runs after both outcomes.
                    if (answer.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        ec=iErrorCode.Fault3002;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            // If the last attempt failed to parse, ec is the error AnalyseResult reported, which
            // replaces any earlier Fault3002.
            return new iResponse(resultList,ec);
        }

        #endregion

        #region IManufactureDateModifiable 成员

        public iResponse<DateTime> GetManufactureDate()
        {
            #region 命令定义
            string cmd = "ODATE";
            #endregion
            List<iResult> resultList = new List<iResult>();
            string result=string.Empty;
            iErrorCode ec = new iErrorCode();
            DateTime manufactoryDate=DateTime.MinValue;
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                iResult execResult = Execute(RWMark.R, cmd);
                resultList.Add(execResult);
                if (AnalyseResult(out result, out ec, execResult, cmd, 4, 3))
                {
                    // DateTime.TryParse reads the text with the current culture's rules; text it
                    // cannot read marks the attempt Fault3001 and retries, and after a final
                    // failure the response carries DateTime.MinValue, which TryParse leaves on
                    // failure.
                    if (DateTime.TryParse(result, out manufactoryDate))
                        return new iResponse<DateTime>(resultList,manufactoryDate);
                    else
                        ec=iErrorCode.Fault3001;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            return new iResponse<DateTime>(resultList, ec, manufactoryDate);
        }

        public iResponse SetManufactureDate(DateTime date)
        {
            #region 命令定义
            string cmd = "ODATE";
            #endregion
            List<iResult> resultList = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                // The date is sent as a four-digit year, two-digit month and two-digit day joined
                // by hyphens, and any time of day in the argument is dropped.
                iResult execResult = Execute(RWMark.W, cmd, date.ToString("yyyy-MM-dd"));
                resultList.Add(execResult);
                if (AnalyseResult(out result, out ec, execResult, cmd, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        ec = iErrorCode.Fault3002;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            return new iResponse(resultList, ec);
        }

        #endregion

        #region IContinuousUploadable 成员

        /// <summary>
        /// Shared by StartContinuousUpload and StopContinuousUpload; success needs OK anywhere in
        /// the reply text, since Contains matches it at any position.
        /// </summary>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            #region 命令定义
            string cmd = "OCONT";
            #endregion
            List<iResult> resultList = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                // The parameter is the enum's integer value followed by ":1", so Open and Close
                // differ only in that number.
                iResult execResult = Execute(RWMark.W, cmd,(int)state+":1");
                resultList.Add(execResult);
                if (AnalyseResult(out result, out ec, execResult, cmd, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        ec = iErrorCode.Fault3002;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            return new iResponse(resultList, ec);
        }

        public iResponse StartContinuousUpload()
        {
            return this.SetContinuousUploadState(OpenCloseState.Open);
        }

        public iResponse StopContinuousUpload()
        {
            return this.SetContinuousUploadState(OpenCloseState.Close);
        }
        #endregion

        #region IKeyboardLockable 成员

        /// <summary>
        /// As with the other write commands, success needs OK in the reply, and a parsed reply
        /// without it retries under Fault3002.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            #region 命令定义
            string cmd = "OLOCK";
            #endregion
            List<iResult> resultList = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                // Open sends 0 and Close sends 1, so LockKeyboard, which passes Close, sends 1.
                iResult execResult = Execute(RWMark.W, cmd, state==OpenCloseState.Open?"0":"1");
                resultList.Add(execResult);
                if (AnalyseResult(out result, out ec, execResult, cmd, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        ec = iErrorCode.Fault3002;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            return new iResponse(resultList, ec);
        }

        public iResponse LockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }

        #endregion

        #region IPressureReadable 成员

        public iResponse<Pressure> GetPressure()
        {
            #region 命令定义
            string cmd = "MRMD";
            #endregion
            List<iResult> resultList = new List<iResult>();
            string[] result =new string[]{};
            iErrorCode ec = new iErrorCode();
            Pressure pres = new Pressure();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                iResult execResult = Execute(RWMark.R, cmd);
                resultList.Add(execResult);
                // Two fields are expected: result[0] holds the encoded number and result[1] the
                // unit text.
                if (AnalyseResult(out result, out ec, execResult, cmd, 5, 3,2))
                {
                    //00075648 kPa，00075648为压力数值，转换为单精度浮点数为734.5；kPa为单位。
                    double value = double.NaN;
                    bool flag = true;
                    // Value and unit are checked separately: a bad number alone still builds pres
                    // with the valid unit before Fault3001 is set, while an unknown unit leaves
                    // pres as it was.
                    if (!iAnalyzer.ICStringToDouble(result[0], out value))
                        flag = false;
                    if (PressureUnit.IsUnit(result[1]))
                    {
                        pres = new Pressure(value, PressureUnit.Parse(result[1]));
                        if (flag)
                            return new iResponse<Pressure>(resultList, pres);
                        else
                            ec = iErrorCode.Fault3001;
                    }
                    else
                        ec = iErrorCode.Fault3001;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            // pres persists across attempts, so after a final failure the response may hold a
            // Pressure built on an earlier attempt, or the default Pressure set before the loop if
            // none was built.
            return new iResponse<Pressure>(resultList, ec, pres);
        }

        #endregion

        #region IPressureRangeReadable 成员

        /// <summary>
        /// Reads the measuring range with ORAN, and a successful reply needs three fields: upper
        /// limit, lower limit and unit text.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            #region 命令定义
            string cmd = "ORAN";
            #endregion
            List<iResult> resultList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                iResult result = Execute(RWMark.R, cmd);
                resultList.Add(result);
                string[] values = new string[] { };
                if (AnalyseResult(out values, out ec, result, cmd, 6, 3,3))
                {
                    //返回的数据段fs+fz+A+BB；共18字符；
                    //fs:上限压力数值，16进制数的IEEE浮点数
                    //fz:下限压力数值，16进制数的IEEE浮点数
                    //A+BB:(与传感器连接，协议22.1里描述的计算参考压力的方法解析)
                    double highValue = double.NaN;
                    double lowValue = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    bool flag = true;
                    // The || stops at the first failure, so when the upper limit fails to convert
                    // the lower one is not converted at all; either failure, or an unknown unit in
                    // values[2], sets Fault3001 for that attempt.
                    if (!iAnalyzer.ICStringToDouble(values[0], out highValue)||!iAnalyzer.ICStringToDouble(values[1], out lowValue))
                        flag = false;
                    unit = PressureUnit.Parse(values[2]);
                    if (unit == PressureUnit.unknown)
                        flag = false;
                    if (flag)
                        return new iResponse<PressureRange>(resultList, new PressureRange(lowValue,highValue,unit));
                    else
                        ec = iErrorCode.Fault3001;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            // Failure returns no range, only the raw results and the last error code.
            return new iResponse<PressureRange>(resultList, ec);
        }

        #endregion

        #region IPressureRangeUnitReadable 成员

        /// <summary>
        /// Takes the unit from a full MRMD pressure reading, so every call costs a pressure
        /// measurement, and on failure no unit is attached.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            iResponse<Pressure> result= this.GetPressure();
            if (result.IsCorrect)
                return new iResponse<Unit>(result.Content, result.ErrorCode, result.Result.Unit);
            else
                return new iResponse<Unit>(result.Content, result.ErrorCode);
        }

        #endregion

        #region IPressureUnitSettable 成员

        public iResponse SetPressureUnit(Unit unit)
        {
            #region 命令定义
            string cmd = "OUNIT";
            #endregion
            List<iResult> resultList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            // The parameter starts with a colon and is appended to the command text itself, so kPa
            // is sent as OUNIT:KPA, while AnalyseResult still receives plain OUNIT.
            string param = ":";
            // A unit missing from UnitIDConverter returns Fault4000 at once, with an empty result
            // list because nothing was sent.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                param += UnitIDConverter.UnitStringDictionary[unit].ToString();
            else
                return new iResponse(resultList, iErrorCode.Fault4000);
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                iResult result = Execute(RWMark.W, cmd+param);
                resultList.Add(result);
                string answer = String.Empty;
                if (AnalyseResult(out answer, out ec, result, cmd,4,3))
                {
                    if (answer.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        ec = iErrorCode.Fault3002;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            return new iResponse(resultList, ec);
        }

        #endregion

        #region IPressureZeroable 成员

        /// <summary>
        /// Asks the device to zero its pressure reading.
        /// </summary>
        public iResponse PressureZero()
        {
            #region 命令定义
            string cmd = "OZERO";
            #endregion
            List<iResult> resultList = new List<iResult>();
            string result = string.Empty;
            iErrorCode ec = new iErrorCode();
            #region 重发机制
            int retryCnt = 0;
            while (true)
            {
                // OZERO is sent as a write with no parameter, and success again needs OK in the
                // reply.
                iResult execResult = Execute(RWMark.W, cmd);
                resultList.Add(execResult);
                if (AnalyseResult(out result, out ec, execResult, cmd, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        ec = iErrorCode.Fault3002;
                }
                retryCnt++;
                if (retryCnt > this.RetryCount)
                    break;
                else
                    Thread.Sleep(this.RetryTimeSpan);
            }
            #endregion
            return new iResponse(resultList, ec);
        }
        #endregion
        
        #region IDevice 成员
        /// <summary>
        /// Maps a device-reported code to an iErrorCode with its message from FaultIDConverter; a
        /// code not in the table, such as 1030, keeps its text with an empty message.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if(FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code,FaultIDConverter.FaultDictionary[code]);
            else
                return new iErrorCode(code,string.Empty);
        }

        /// <summary>
        /// Device detection relies on the OTYPE reply containing SELVENO2008 or SELVENO2006, not on the
        /// OVER version string.
        /// </summary>
        public override bool IsExist()
        {
            // GetDevType runs its own retry loop, so IsExist may take up to RetryCount + 1 round
            // trips before returning false.
            iResponse<string> result = GetDevType();
            if (result.IsCorrect)
            {
                if (isGaltaRex(result.Result))
                    return true;
            }
            return false;
        }
        public override bool Test()
        {
            // Always reports success without contacting the device; IsExist is the method that
            // actually queries it.
            return true;
        }
        public override string GetName()
        {
            return this.Name;
        }
        public override string GetSN()
        {
            // A successful read also stores the number in SN. On failure SN keeps its earlier
            // value and an empty string is returned, so callers can't tell a failure from an empty
            // number.
            iResponse<string> result = this.GetSerialNumber();
            if (result.IsCorrect)
            {
                this.SN = result.Result;
                return result.Result;
            }
            else
                return String.Empty;
        }
        #endregion
        /// <summary>
        /// Case-insensitive substring match, so any string containing SELVENO2008 or SELVENO2006 anywhere
        /// is accepted. A null argument throws.
        /// </summary>
        public virtual bool isGaltaRex(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("SELVENO2008") || versionPrefix.ToUpper().Contains("SELVENO2006"))
                return true;
            else
                return false;
        }
    }
}
