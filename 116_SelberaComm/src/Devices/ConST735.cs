/*
 * Sends text commands to a pressure measuring and controlling instrument and turns its replies
 * into typed values such as pressures, ranges, units, voltages, states and version strings. Most
 * methods follow one loop: send the command, pass the raw iResult to the base AnalyseResult
 * together with the reply layout it expects, convert the fields, and on failure sleep
 * RetryTimeSpan and send again until RetryCount extra attempts are used up. Every attempt's
 * iResult is collected and returned inside the iResponse, together with either the value or the
 * last error code. Some commands go through Execute with a read or write mark; others are built by
 * hand as ISO-8859-1 byte frames ('\x81', R or W, the command, any arguments, a trailing NUL) and
 * sent as iBinaryCommand. Several readers send the same OCONT:3 request and each pick different
 * fields from the reply, and the step methods choose a command variant from the cached
 * PressureRange and a live pressure reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.ValsaRel;
using Selbera.Comm.Device.ValsaRel.Data;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Domain.DataProcessing;
using Selbera.Domain;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Beyond the base class, the only instance state is the lazily filled _PressureRange cache.
    /// Name, SN, CommInstance, RetryCount and RetryTimeSpan are inherited and are read or written
    /// by the methods below. Methods run synchronously and block the calling thread, both on device
    /// traffic and on Thread.Sleep between attempts.
    /// </summary>
    [Serializable]
    public class ConST735 : ConSTBaseDevice,
        IVersionReadable,
        IVersionStringReadable,
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IResettable,
        IPressureMeasurementReadable,
        IPressureRangeReadable,
        IPressureUnitModifiable,
        IPressureZeroable,
        IPressureSetValueModifiable,
        IPressureStableStateReadable,
        IPressureControlModeModifiable,
        IMeasureValueReadable_mV,
        IKeyboardLockable,
        IPressureControllerDataReadable_AllData,
        IMeasureValueReadable,
        I24VStateChangable,
        IMeasureValueReadable_Switch,
        IStepPressureController
    {

        #region 构造
        /// <summary>
        /// Every constructor runs its base constructor first and then ConstructDefaultInfo, because
        /// that method reads CommInstance and needs it to exist already. The default serial
        /// settings and the ISO-8859-1 encoding are therefore applied on top of whatever the base
        /// set up.
        /// </summary>
        public ConST735(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { ConstructDefaultInfo(); }
        public ConST735(System.Net.IPAddress ipAddress, int port) : base(ipAddress, port) { ConstructDefaultInfo(); }
        public ConST735(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { ConstructDefaultInfo(); }
        /// <summary>
        /// With only a port name, the serial link is opened with 4800 baud, 8 data bits, two stop
        /// bits and no parity. These are the same values ConstructDefaultInfo later registers as
        /// the defaults.
        /// </summary>
        public ConST735(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.Two, Parity.None)) { ConstructDefaultInfo(); }
        public ConST735(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }
        public ConST735(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }

        /// <summary>
        /// Registers the default serial settings, sets the display name, and switches the link
        /// encoding to ISO-8859-1. A later successful GetName call overwrites the name with
        /// whatever type string the device reports.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.Two, Parity.None));
            this.Name = "ConST735";
            // With ISO-8859-1, each character from U+0000 to U+00FF is encoded as one byte of the
            // same value. So the '\x81' lead character and the trailing '\0' in the hand-built
            // frames below go out as single bytes.
            this.CommInstance.Settings.Encoding = Encoding.GetEncoding("iso-8859-1");
            // Hands the changed settings object back to the link. It must come after the encoding
            // is assigned, or the link would be configured without it.
            CommInstance.SetCommSettings(this.CommInstance.Settings);
        }
        #endregion

        #region IVersionReadable 成员

        /// <summary>
        /// Reads OVER and parses it into an iVersion. A reply can parse and still fail: if the
        /// parsed Prefix does not contain CONST735 (case-insensitively), the caller gets Fault3001
        /// together with the parsed version, with no retry. This differs from IsExist, which checks
        /// the raw version string instead.
        /// </summary>
        public iResponse<Data.Common.iVersion> GetiVersion()
        {
            string command = "OVER";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                // Goes through Execute with the Read mark, so the command text "OVER" alone is
                // handed on and the base builds the frame.
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Read, command);
                iResults.Add(result);

                // AnalyseResult reports success as a bool and fills resultContent and ec through
                // out parameters. On a false return, ec holds the reason, and that value is what
                // the final return reports if every attempt fails.
                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    Data.Common.iVersion iversion = iAnalyzer.SELVENOVersionToiVersion(resultContent);

                    // The prefix check returns immediately in both cases. A version from some
                    // other instrument is therefore reported as a fault at once, without spending
                    // further attempts.
                    if (isValsaRel(iversion.Prefix))
                        return new iResponse<Selbera.Comm.Data.Common.iVersion>(iResults, iversion);//正确
                    else
                        return new iResponse<Selbera.Comm.Data.Common.iVersion>(iResults, iErrorCode.Fault3001, iversion);
                }

                // The counter rises after each failed attempt, and the loop stops once it exceeds
                // RetryCount, so there are RetryCount + 1 attempts in total. For example, with
                // RetryCount 2 the command is sent three times with two sleeps in between, and
                // there is no sleep after the last failure. A RetryCount of 0 or less gives a
                // single attempt.
                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only after the retry budget is spent. It carries the error from the last
            // attempt, and iVersion.Empty in place of a parsed version.
            return new iResponse<Selbera.Comm.Data.Common.iVersion>(iResults, ec, Data.Common.iVersion.Empty);
        }

        #endregion

        #region IVersionStringReadable 成员

        /// <summary>
        /// Sends the same OVER request as GetiVersion, but returns the analysed reply text without
        /// checking its prefix. IsExist builds its device check on this text.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            string command = "OVER";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Read, command);
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                    return new iResponse<string>(iResults, resultContent);

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // On failure, resultContent is whatever the last AnalyseResult call left in its out
            // parameter. Callers should go by IsCorrect rather than the string.
            return new iResponse<string>(iResults, ec, resultContent);
        }

        #endregion

        #region IDevTypeModifiable 成员

        /// <summary>
        /// Reads OTYPE through the text Execute path and returns the reply text. GetName uses it
        /// and, on success, stores the result as the device Name.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            string command = "OTYPE";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Read, command);
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                    return new iResponse<string>(iResults, resultContent);

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(iResults, ec, resultContent);
        }


        /// <summary>
        /// Marked obsolete with error = true, so a direct call on this class does not compile. A
        /// call through IDevTypeModifiable still compiles, and it gets a default iResponse without
        /// any traffic to the device.
        /// </summary>
        [Obsolete("ConST735不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            return new iResponse();
        }

        #endregion

        #region ISerialNumberModifiable 成员

        /// <summary>
        /// Reads OCODE through the text Execute path. GetCode and GetSN both end up here.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            string command = "OCODE";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Read, command);
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                    return new iResponse<string>(iResults, resultContent);

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(iResults, ec, resultContent);
        }

        /// <summary>
        /// Like SetDevType, this cannot be called directly on the class. A call through the
        /// interface returns a default iResponse and sends nothing.
        /// </summary>
        [Obsolete("ConST735不可设置设备编号", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }

        #endregion

        #region IResettable 成员

        /// <summary>
        /// 仪表初始化
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        {
            // CPINIT is sent with the Write mark. A reply only counts as success if AnalyseResult
            // accepts it and its text contains OK.
            string command = "CPINIT";

            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                iResults.Add(result);

                string resultContent = string.Empty;
                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    // The test is a substring match, so any accepted reply with OK anywhere in it
                    // passes. A well-formed reply without OK becomes Fault3002 and is retried like
                    // a communication failure.
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        #endregion

        #region IPressureMeasurementReadable 成员

        /// <summary>
        /// 获取仪表压力测量数据<压力值，测量单位>，ORAN获取到的测量单位应为测量范围的测量单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            // Reads MPV and expects two fields, a number and a pressure unit. Either one failing
            // to parse sets Fault3001 and triggers another attempt. The step methods call this to
            // pick a command variant from the current pressure.
            string command = "MPV";

            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Read, command);
                iResults.Add(result);

                string[] prs = new string[] { };
                // This AnalyseResult overload fills a string array. The trailing 2 is the field
                // count that prs[0] and prs[1] below rely on.
                if (AnalyseResult(out prs, out ec, result, command, 5, 3, 2))
                {
                    double value = double.NaN;
                    // ICStringToDouble and IsUnit are checked before PressureUnit.Parse is called,
                    // so Parse only ever sees a string already accepted as a unit.
                    if (iAnalyzer.ICStringToDouble(prs[0], out value))
                        if (PressureUnit.IsUnit(prs[1]))
                            return new iResponse<Pressure>(iResults, new Pressure(value, PressureUnit.Parse(prs[1])));
                        else
                            ec = iErrorCode.Fault3001;
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Pressure>(iResults, ec);
        }

        #endregion

        #region IPressureRangeReadable 成员

        /// <summary>
        /// 获取压力量程
        /// </summary>
        /// <returns>返回量程值和当前量程中设置的压力单位</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // Reads ORAN as three fields: low value, high value, unit. The PressureRange property
            // caches the result, and the step methods compare its Upper value against fixed kPa
            // thresholds.
            string command = "ORAN";

            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                //为ORAN指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN\0", '\x81'));
                // The frame is built by hand and sent through base.Execute, so it bypasses this
                // class's Read-mark Execute. The bytes are '\x81', ":R:ORAN" and a terminating
                // NUL. AnalyseResult still gets "ORAN" as the command name to check the reply
                // against.
                iResult result = base.Execute(new iBinaryCommand(bytes_command));

                iResults.Add(result);

                string[] ss = new string[] { };
                if (AnalyseResult(out ss, out ec, result, command, 6, 3, 3))
                {
                    bool correct = true;
                    double low = double.NaN;
                    double high = double.NaN;
                    // Because || short-circuits, high is only parsed when low parsed. Either
                    // failure, or an unknown unit, leads to one Fault3001 for the whole reply.
                    if (!iAnalyzer.ICStringToDouble(ss[0], out low) || !iAnalyzer.ICStringToDouble(ss[1], out high))
                        correct = false;
                    if (!PressureUnit.IsUnit(ss[2]))
                        correct = false;

                    if (correct)
                        return new iResponse<PressureRange>(iResults, new PressureRange(low, high, PressureUnit.Parse(ss[2])));
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureRange>(iResults, ec);
        }

        #endregion

        #region IPressureControlRangeReadable 成员

        /// <summary>
        /// 获取压力控制量程
        /// </summary>
        /// <returns>返回量程值和当前量程中设置的压力单位</returns>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            // Parses ORAN exactly like GetPressureRange, but sends it through the text Execute
            // path with the Read mark instead of the hand-built binary frame.
            string command = "ORAN";

            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Read, command);
                iResults.Add(result);

                string[] ss = new string[] { };
                if (AnalyseResult(out ss, out ec, result, command, 6, 3, 3))
                {
                    bool correct = true;
                    double low = double.NaN;
                    double high = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(ss[0], out low) || !iAnalyzer.ICStringToDouble(ss[1], out high))
                        correct = false;
                    if (!PressureUnit.IsUnit(ss[2]))
                        correct = false;

                    if (correct)
                        return new iResponse<PressureRange>(iResults, new PressureRange(low, high, PressureUnit.Parse(ss[2])));
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureRange>(iResults, ec);
        }

        #endregion

        #region IPressureUnitModifiable 成员

        /// <summary>
        /// 获取当前压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Domain.Unit> GetPressureUnit()
        {
            // Reads the unit from the shared OCONT:3 reply rather than from ORAN. GetPressureRange
            // reports the unit that goes with the range, while this method takes field 4 of the
            // controller status reply.
            string command = "OCONT";//实测ORAN无法获取单位值，故返回OCONT指令结果

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                // OCONT:3 is sent with the Write mark even though it only reads. The same call
                // shape is used by every OCONT reader in this class.
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":3");//读取OCONT:3
                iResults.Add(result);

                // The 17 passed to AnalyseResult is the same for every OCONT:3 reader here. Only
                // the field selector after it changes between methods.
                if (AnalyseResult(out resultContent, out ec, result, command, 17, 4))
                {
                    if (PressureUnit.IsUnit(resultContent))
                    {
                        return new iResponse<Domain.Unit>(iResults, PressureUnit.Parse(resultContent));//正确
                    }
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // If all attempts fail, PressureUnit.unknown is returned alongside the error, so the
            // result never holds a parsed but rejected unit string.
            return new iResponse<Domain.Unit>(iResults, ec, PressureUnit.unknown);
        }

        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetPressureUnit(Domain.Unit unit)
        {
            // Maps the unit to its device text before any traffic. A unit missing from
            // UnitStringDictionary returns Fault4000 at once, with an empty iResults list and no
            // attempt made.
            List<iResult> iResults = new List<iResult>();
            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();

            //字节转换
            string strunit = string.Empty;
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                strunit = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(iResults, iErrorCode.Fault4000);

            int temp_retryCount = 0;
            while (true)
            {
                //为OUNIT指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:OUNIT:{1}\0", '\x81', strunit));
                // The hand-built frame is '\x81', ":W:OUNIT:", the mapped unit text and a NUL. The
                // unit text is inserted as is, so the dictionary entry must already be in the form
                // the device accepts.
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                // "OUNIT" is passed by name because there is no command variable in this method.
                // It has to match the command inside the frame, so AnalyseResult checks the reply
                // against the right command.
                if (AnalyseResult(out resultContent, out ec, result, "OUNIT", 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        #endregion

        #region IPressureZeroable 成员

        /// <summary>
        /// 压力校零
        /// </summary>
        /// <returns></returns>
        public iResponse PressureZero()
        {
            // Sends OZERO as a hand-built write frame with no argument, and succeeds only on a
            // reply containing OK. Like every write here, it gives up after RetryCount + 1
            // attempts.
            List<iResult> iResults = new List<iResult>();
            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();

            int temp_retryCount = 0;
            while (true)
            {
                //为OZERO指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:OZERO\0", '\x81'));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, "OZERO", 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        #endregion

        #region IPressureSetValueModifiable 成员

        /// <summary>
        /// 获取目标设定压力
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            // Takes the target pressure as value and unit from two consecutive fields of the
            // OCONT:3 reply, starting at 7. A bad number or an unknown unit becomes Fault3001 and
            // another attempt.
            string command = "OCONT";

            List<iResult> iResults = new List<iResult>();

            string[] resultContent = new string[] { };
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            // p stays a default Pressure until both fields parse, and it is returned the moment
            // they do. So the failure return at the end always carries the default Pressure.
            Pressure p = new Pressure();
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":3");//读取OCONT:3
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 17, 7, 2))
                {
                    double v = double.NaN;
                    if (iAnalyzer.ICStringToDouble(resultContent[0], out v))
                    {
                        if (PressureUnit.IsUnit(resultContent[1]))
                        {
                            p = new Pressure(v, PressureUnit.Parse(resultContent[1]));
                            return new iResponse<Pressure>(iResults, p);//正确
                        }
                        else
                            ec = iErrorCode.Fault3001;
                    }
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Pressure>(iResults, ec, p);
        }

        /// <summary>
        /// 设置目标压力
        /// </summary>
        /// <returns></returns>
        public iResponse SetTargetPressure(Pressure p)
        {
            // Sends CSV with the value and unit as colon-separated arguments in one command
            // string. The reply must contain OK.
            string command = "CSV";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();

            string strUnit = string.Empty;
            // As in SetPressureUnit, an unmapped unit fails with Fault4000 before anything is
            // sent. No pressure value is checked against the range here.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(p.Unit))
                strUnit = UnitIDConverter.UnitStringDictionary[p.Unit];
            else
                return new iResponse(iResults, iErrorCode.Fault4000);

            int temp_retryCount = 0;
            while (true)
            {
                // The value is formatted with DataConverter.DoubleToICString and the unit with the
                // dictionary text, giving the shape "CSV:<value>:<unit>".
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":" + DataConverter.DoubleToICString(p.Value) + ":" + strUnit);
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        #endregion

        #region IPressureStableStateReadable 成员

        /// <summary>
        /// 获取压力平衡状态
        /// </summary>
        /// <returns></returns>
        public iResponse<
            PressureStableState> GetPressureStableState()
        {
            // Reads field 10 of the OCONT:3 reply as the stability flag. IsPressureStable builds
            // on this method.
            string command = "OCONT";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":3");//读取OCONT:3
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 17, 10))
                {
                    // Only the exact strings "0" and "1" are accepted. Anything else, including
                    // padded text such as " 1", falls through to Fault3001 and is retried.
                    switch (resultContent)
                    {
                        case "0": return new iResponse<Selbera.Comm.Data.Common.PressureStableState>(iResults, PressureStableState.Unstable);
                        case "1": return new iResponse<Selbera.Comm.Data.Common.PressureStableState>(iResults, PressureStableState.Stable);
                    }
                    ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // On failure the result is the enum value cast from -1, not one of the named states.
            // Callers must check IsCorrect before using Result.
            return new iResponse<Selbera.Comm.Data.Common.PressureStableState>(iResults, ec, unchecked((PressureStableState)(-1)));
        }

        /// <summary>
        /// Turns the stability reading into pass or fail. Stable gives success; a correctly read
        /// Unstable gives Fault3003; a failed read passes its own error code on. In every case the
        /// raw results (Content) of the underlying read are kept.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> ss = GetPressureStableState();

            if (ss.IsCorrect)
                if (ss.Result == PressureStableState.Stable)
                    return new iResponse(ss.Content);
                else
                    return new iResponse(ss.Content, iErrorCode.Fault3003);
            else
                return new iResponse(ss.Content, ss.ErrorCode);
        }

        #endregion

        #region IPressureControlModeModifiable

        /// <summary>
        /// 获取压力工作模式
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            // Reads field 11 of the OCONT:3 reply as the control mode, with "0" for Measurement
            // and "1" for Control. Any other text is Fault3001.
            string command = "OCONT";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":3");//读取OCONT:3
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 17, 11))
                {
                    switch (resultContent)
                    {
                        case "0": return new iResponse<PressureControlMode>(iResults, PressureControlMode.Measurement);
                        case "1": return new iResponse<PressureControlMode>(iResults, PressureControlMode.Control);
                    }
                    ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // As in GetPressureStableState, the failure value is the enum cast from -1, so it is
            // only meaningful together with IsCorrect.
            return new iResponse<PressureControlMode>(iResults, ec, unchecked((PressureControlMode)(-1)));
        }

        /// <summary>
        /// 设置压力工作模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            // Sends CSTDY with the mode's numeric enum value as the argument. The reader maps "0"
            // and "1" by name, so a mode written here reads back the same only if Measurement and
            // Control have those numbers.
            string command = "CSTDY";

            List<iResult> iResults = new List<iResult>();

            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":" + ((int)mode).ToString());
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Thin wrapper kept for the controller interface. All retries and errors come from
        /// SetPressureControlMode.
        /// </summary>
        public iResponse ChangeToPressureControl()
        {
            return SetPressureControlMode(PressureControlMode.Control);
        }

        public iResponse ChangeToPressureMeasure()
        {
            return SetPressureControlMode(PressureControlMode.Measurement);
        }
        #endregion

        #region IMeasureValueReadable_mV 成员

        /// <summary>
        /// Reads the electrical value and its unit from OCONT:3 fields 5 and 6, and converts the
        /// result to mV. For example, a reply of 1.5 with unit V would come back as 1500 mV,
        /// assuming the usual V to mV factor in ToUnit. A unit that VoltageUnit does not know is
        /// Fault3001.
        /// </summary>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            string command = "OCONT";

            List<iResult> iResults = new List<iResult>();

            string[] resultContent = new string[] { };
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            Voltage vt = new Voltage();
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":3");//读取OCONT:3
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 17, 5, 2))
                {
                    double v = double.NaN;
                    if (iAnalyzer.ICStringToDouble(resultContent[0], out v))
                    {
                        if (VoltageUnit.IsUnit(resultContent[1]))
                        {
                            vt = new Voltage(v, VoltageUnit.Parse(resultContent[1]));
                            // The conversion happens only on the success path. vt keeps the
                            // device's own unit until this point.
                            return new iResponse<Voltage>(iResults, vt.ToUnit(VoltageUnit.mV));//正确
                        }
                        else
                            ec = iErrorCode.Fault3001;
                    }
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // vt is only assigned just before the successful return, so this failure path always
            // returns a default Voltage.
            return new iResponse<Voltage>(iResults, ec, vt);
        }

        #endregion

        #region IMeasureValueReadable 成员

        /// <summary>
        /// Reads the same two OCONT:3 fields as GetMeasureValue_mV, but keeps the unit as raw text
        /// without validating it. Only the number must parse. GetMeasureValue_Switch relies on the
        /// raw unit to recognise switch readings.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            string command = "OCONT";

            List<iResult> iResults = new List<iResult>();

            string[] resultContent = new string[] { };
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command + ":3");//读取OCONT:3
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 17, 5, 2))
                {
                    double v = double.NaN;
                    if (iAnalyzer.ICStringToDouble(resultContent[0], out v))
                        return new iResponse<ValueAndUnit>(iResults, new ValueAndUnit(v, resultContent[1]));
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<ValueAndUnit>(iResults, ec);
        }

        #endregion

        #region IMeasureValueReadable_Switch 成员

        /// <summary>
        /// Interprets the measured value as a switch state. It needs the unit text to be exactly
        /// "SW", and the value to equal the numeric value of OpenCloseState.Close or Open. A failed
        /// read passes its error code on; any other unit or value gives Fault3001.
        /// </summary>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            iResponse<ValueAndUnit> Mv = GetMeasureValue();

            if (!Mv.IsCorrect)
                return new iResponse<OpenCloseState>(Mv.Content, Mv.ErrorCode);
            else if (Mv.Result.Unit != "SW")
                return new iResponse<OpenCloseState>(Mv.Content, iErrorCode.Fault3001);
            else if (Mv.Result.Value == (double)OpenCloseState.Close)
                return new iResponse<OpenCloseState>(Mv.Content, OpenCloseState.Close);
            else if (Mv.Result.Value == (double)OpenCloseState.Open)
                return new iResponse<OpenCloseState>(Mv.Content, OpenCloseState.Open);
            else
                return new iResponse<OpenCloseState>(Mv.Content, iErrorCode.Fault3001);
        }

        #endregion

        #region IKeyboardLockable 成员

        /// <summary>
        /// 锁定键盘
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Sends OLOCK with its argument passed separately to Execute. Open (unlocked) is sent
            // as "0" and anything else as "1", so every state other than Open locks the keyboard.
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string command = "OLOCK";

            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command, state == OpenCloseState.Open ? "0" : "1");
                iResults.Add(result);

                string resultContent = string.Empty;
                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Locking is expressed as the Close state, which SetKeyboardState sends as "1".
        /// </summary>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }
        #endregion

        #region IPressureControllerDataReadable 成员

        /// <summary>
        /// Parses the whole OCONT:3 reply at once: 14 fields from position 3. Numbers and pressure
        /// units must parse, or the attempt fails with Fault3001. Unexpected stable, mode or busy
        /// flags are mapped to fallback values and do not fail the call.
        /// </summary>
        public iResponse<Data.Common.PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            string command = "OCONT";

            List<iResult> iResults = new List<iResult>();

            string[] resultContent = new string[] { };
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            // Each attempt sends OCONT:3 with its own iPolicy instead of the base default. The
            // 1000 in that policy matches the waiting time stated in the comment above the call.
            while (true)
            {
                //由于测量范围增加单活塞测量范围，设备同时发送多条指令完成此次操作，根据设备情况，增加等待1000ms
                iResult result = Execute(new iPolicy(1000, 200, 1, new char[] { '\0' }), Selbera.Comm.Commander.ConST.RWMark.Write, command + ":3");//读取OCONT:3
                iResults.Add(result);

                // The second AnalyseResult argument used by the single-field readers on this reply
                // (4, 5, 7, 10, 11) equals 3 plus the index read here for the current pressure
                // unit, electrical value, target pressure, stable flag and control mode. A change
                // to the reply layout has to be made in all of these together.
                if (AnalyseResult(out resultContent, out ec, result, command, 17, 3, 14))
                {
                    bool correct = true;
                    Data.Common.PressureControllerData_AllData pcda = Data.Common.PressureControllerData_AllData.Empty;

                    double cp = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(resultContent[0], out cp)) correct = false;
                    Domain.Unit cpUnit = Domain.Unit.unknown;
                    if (!PressureUnit.TryParse(resultContent[1], out cpUnit)) correct = false;
                    // CurrentPressure is assigned even when parsing failed, using NaN or an
                    // unknown unit. That is harmless only because correct is then false and pcda
                    // is thrown away.
                    pcda.CurrentPressure = new Pressure(cp, cpUnit);

                    // The electrical unit is taken as raw text without validation. Only the
                    // electrical value at index 2 can fail the parse.
                    pcda.ElectricalUnit = resultContent[3];

                    double ev = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(resultContent[2], out ev)) correct = false;
                    else pcda.ElectricalValue = ev;

                    double tp = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(resultContent[4], out tp)) correct = false;
                    Domain.Unit tpUnit = Domain.Unit.unknown;
                    if (!PressureUnit.TryParse(resultContent[5], out tpUnit)) correct = false;
                    pcda.TargetPressure = new Pressure(tp, tpUnit);

                    // An unexpected stable flag does not set correct to false. It yields the -1
                    // enum cast, so the call can succeed with an unnamed StableState.
                    if (resultContent[7] == @"0")
                        pcda.StableState = PressureStableState.Unstable;
                    else if (resultContent[7] == @"1")
                        pcda.StableState = PressureStableState.Stable;
                    else
                        pcda.StableState = unchecked((PressureStableState)(-1));

                    if (resultContent[8] == @"0")
                        pcda.ControlMode = PressureControlMode.Measurement;
                    else if (resultContent[8] == @"1")
                        pcda.ControlMode = PressureControlMode.Control;
                    else
                        pcda.ControlMode = unchecked((PressureControlMode)(-1));

                    // IsError is always reported as false. No field of the reply is read for it.
                    pcda.IsError = false;

                    // Any busy flag other than "0", including unexpected text, is reported as
                    // busy.
                    if (resultContent[11] == @"0")
                        pcda.IsBusy = false;
                    else if (resultContent[11] == @"1")
                        pcda.IsBusy = true;
                    else
                        pcda.IsBusy = true;

                    if (correct)
                        return new iResponse< Data.Common.PressureControllerData_AllData>(iResults, pcda);
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Data.Common.PressureControllerData_AllData>(iResults, ec);
        }

        #endregion

        #region IStepPressureController 成员

        /// <summary>
        /// Cache behind the PressureRange property. It starts empty and is only written by that
        /// getter.
        /// </summary>
        PressureRange _PressureRange;
        /// <summary>
        /// Reads the range from the device on first use, and again whenever the cached value is
        /// still empty. Once a non-empty range is stored it is never refreshed, so a range changed
        /// on the device later is not seen here.
        /// </summary>
        public PressureRange PressureRange
        {
            get
            {
                // GetPressureRange().Result is stored without checking IsCorrect. Whether a failed
                // read fills the cache depends on what Result holds for a failed response.
                if (PressureRange.IsEmpty(_PressureRange))
                {
                    _PressureRange = GetPressureRange().Result;
                }
                return _PressureRange;
            }
        }

        /// <summary>
        /// Sends CPSTEP with the step size formatted by DataConverter.DoubleToICString as a
        /// separate Execute argument. The reply must contain OK.
        /// </summary>
        public iResponse SetStepValue(double stepValue)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string command = "CPSTEP";

            int temp_retryCount = 0;
            while (true)
            {
                iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command, DataConverter.DoubleToICString(stepValue));
                iResults.Add(result);

                string resultContent = string.Empty;
                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Chooses between CPADDM1 and CPADDM2 from the range's upper limit and the current
        /// pressure, both converted to kPa. If the upper limit is under 6410, it always sends
        /// CPADDM1. Otherwise a live reading decides: up to 6110 gives CPADDM1, from 6400 gives
        /// CPADDM2, and in between it tries CPADDM1 once with a possible CPADDM2 follow-up.
        /// </summary>
        public iResponse StepAddPressure()
        {
            string command = string.Empty;
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            int temp_retryCount = 0;
            // Reading PressureRange.Upper may trigger an ORAN query on first access. For example,
            // an upper limit of 6000 kPa takes this branch and never reads the current pressure.
            if (Pressure.ConvertTo(PressureRange.Upper, PressureUnit.Parse("kpa")).Value < 6410)
            {
                command = "CPADDM1";
                while (true)
                {
                    iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                    iResults.Add(result);

                    string resultContent = string.Empty;
                    if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                    {
                        if (resultContent.Contains("OK"))
                            return new iResponse(iResults);//正确
                        else
                            ec = iErrorCode.Fault3002;
                    }

                    temp_retryCount++;
                    if (temp_retryCount > this.RetryCount)//重复次数已到
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            else
            {
                // The current pressure is read only for ranges of 6410 kPa and above. Its Result
                // is used directly, without checking IsCorrect.
                Pressure p = GetPressure().Result;
                // Example: with an upper limit of 10000 kPa, a reading of 6110 kPa still uses
                // CPADDM1 with full retries. A reading of 6200 kPa falls into the single-try band
                // below.
                if (Pressure.ConvertTo(p, PressureUnit.Parse("kpa")).Value <= 6110)
                {
                    command = "CPADDM1";
                    while (true)
                    {
                        iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                        iResults.Add(result);

                        string resultContent = string.Empty;
                        if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                        {
                            if (resultContent.Contains("OK"))
                                return new iResponse(iResults);//正确
                            else
                                ec = iErrorCode.Fault3002;
                        }

                        temp_retryCount++;
                        if (temp_retryCount > this.RetryCount)//重复次数已到
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
                else if (Pressure.ConvertTo(p, PressureUnit.Parse("kpa")).Value < 6400)
                {
                    // In the band above 6110 and below 6400 kPa, CPADDM1 is sent once with no
                    // retry loop. Success returns immediately; otherwise ec and resultContent
                    // decide whether CPADDM2 is tried.
                    command = "CPADDM1";
                    iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                    iResults.Add(result);

                    string resultContent = string.Empty;
                    if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                    {
                        if (resultContent.Contains("OK"))
                            return new iResponse(iResults);//正确
                        else
                            ec = iErrorCode.Fault3002;
                    }

                    System.Threading.Thread.Sleep(this.RetryTimeSpan);

                    // CPADDM2 is tried only if the error code text contains 1022 or 1014, or the
                    // reply text is empty. Any other failure with non-empty text ends the method,
                    // after a single attempt, with that error.
                    if (!(ec.Code.IndexOf("1022") <= -1 && ec.Code.IndexOf("1014") <= -1) || string.IsNullOrEmpty(resultContent))
                    {
                        command = "CPADDM2";
                        result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                        iResults.Add(result);

                        resultContent = string.Empty;
                        if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                        {
                            if (resultContent.Contains("OK"))
                                return new iResponse(iResults);//正确
                            else
                                ec = iErrorCode.Fault3002;
                        }

                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
                else
                {
                    // At or above 6400 kPa, only CPADDM2 is used, with the usual RetryCount + 1
                    // attempts.
                    command = "CPADDM2";
                    while (true)
                    {
                        iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                        iResults.Add(result);

                        string resultContent = string.Empty;
                        if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                        {
                            if (resultContent.Contains("OK"))
                                return new iResponse(iResults);//正确
                            else
                                ec = iErrorCode.Fault3002;
                        }

                        temp_retryCount++;
                        if (temp_retryCount > this.RetryCount)//重复次数已到
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
            }
            // Reached only on failure, because every success returns early. The last error is
            // passed through InchingErrorCode.ParseBigSmallPiston before it is returned.
            ec = InchingErrorCode.ParseBigSmallPiston(ec);
            return new iResponse(iResults, ec);
        }

        /// <summary>
        /// Mirrors StepAddPressure with CPDECM1 and CPDECM2 and lower thresholds. If the upper
        /// limit is under 6100 kPa, it always sends CPDECM1. Otherwise the current pressure
        /// decides: up to 5800 gives CPDECM1, from 6100 gives CPDECM2, and in between it tries
        /// CPDECM2 once with a possible CPDECM1 follow-up.
        /// </summary>
        public iResponse StepLessPressure()
        {
            string command = string.Empty;
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();

            int temp_retryCount = 0;
            // As in StepAddPressure, the first access to PressureRange may query ORAN. Note that
            // the range cut-off here is 6100, not the 6410 used for adding.
            if (Pressure.ConvertTo(PressureRange.Upper, PressureUnit.Parse("kpa")).Value < 6100)
            {
                command = "CPDECM1";
                while (true)
                {
                    iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                    iResults.Add(result);

                    string resultContent = string.Empty;
                    if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                    {
                        if (resultContent.Contains("OK"))
                            return new iResponse(iResults);//正确
                        else
                            ec = iErrorCode.Fault3002;
                    }

                    temp_retryCount++;
                    if (temp_retryCount > this.RetryCount)//重复次数已到
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            else
            {
                Pressure p = GetPressure().Result;
                // Example: with an upper limit of 10000 kPa, a reading of 5800 kPa uses CPDECM1
                // with retries, 6000 kPa falls into the single-try band, and 6100 kPa uses CPDECM2
                // with retries.
                if (Pressure.ConvertTo(p, PressureUnit.Parse("kpa")).Value <= 5800)
                {
                    command = "CPDECM1";
                    while (true)
                    {
                        iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                        iResults.Add(result);

                        string resultContent = string.Empty;
                        if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                        {
                            if (resultContent.Contains("OK"))
                                return new iResponse(iResults);//正确
                            else
                                ec = iErrorCode.Fault3002;
                        }

                        temp_retryCount++;
                        if (temp_retryCount > this.RetryCount)//重复次数已到
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
                else if (Pressure.ConvertTo(p, PressureUnit.Parse("kpa")).Value < 6100)
                {
                    // In the middle band the order is the reverse of StepAddPressure: CPDECM2 is
                    // tried first, once, and CPDECM1 is the follow-up.
                    command = "CPDECM2";
                    iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                    iResults.Add(result);

                    string resultContent = string.Empty;
                    if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                    {
                        if (resultContent.Contains("OK"))
                            return new iResponse(iResults);//正确
                        else
                            ec = iErrorCode.Fault3002;
                    }

                    System.Threading.Thread.Sleep(this.RetryTimeSpan);

                    // The same test as in StepAddPressure: the follow-up is sent only when the
                    // error code contains 1022 or 1014, or the reply text is empty.
                    if (!(ec.Code.IndexOf("1022") <= -1 && ec.Code.IndexOf("1014") <= -1) || string.IsNullOrEmpty(resultContent))
                    {
                        command = "CPDECM1";
                        result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                        iResults.Add(result);

                        resultContent = string.Empty;
                        if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                        {
                            if (resultContent.Contains("OK"))
                                return new iResponse(iResults);//正确
                            else
                                ec = iErrorCode.Fault3002;
                        }

                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
                else
                {
                    // At or above 6100 kPa, only CPDECM2 is sent, with full retries.
                    command = "CPDECM2";
                    while (true)
                    {
                        iResult result = Execute(Selbera.Comm.Commander.ConST.RWMark.Write, command);
                        iResults.Add(result);

                        string resultContent = string.Empty;
                        if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                        {
                            if (resultContent.Contains("OK"))
                                return new iResponse(iResults);//正确
                            else
                                ec = iErrorCode.Fault3002;
                        }

                        temp_retryCount++;
                        if (temp_retryCount > this.RetryCount)//重复次数已到
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
            }

            // As in StepAddPressure, the final error is remapped by
            // InchingErrorCode.ParseBigSmallPiston, and this line runs only after every attempt in
            // the chosen branch has failed.
            ec = InchingErrorCode.ParseBigSmallPiston(ec);
            return new iResponse(iResults, ec);
        }

        #endregion

        #region 之前版本兼容

        /// <summary>
        /// 获取设备代码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode()
        {
            // Alias for GetSerialNumber: same OCODE text command, same retries, same result.
            return GetSerialNumber();
        }

        #endregion

        #region IXCSTSettable 成员

        /// <summary>
        /// Sends MCONE with item.ToString() as the argument, so the text sent is whatever ToString
        /// returns for the value, not a number. The reply must contain OK.
        /// </summary>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            List<iResult> iResults = new List<iResult>();
            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();

            int temp_retryCount = 0;
            while (true)
            {
                //为MCONE指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MCONE:{1}\0", '\x81', item.ToString()));
                // Hand-built write frame: '\x81', ":W:MCONE:", the item text and a NUL. It is sent
                // through base.Execute, and AnalyseResult gets "MCONE" by name.
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, "MCONE", 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        #endregion

        #region I24VStateChangable 成员

        /// <summary>
        /// Sends O24V with the state's numeric enum value. Success requires OK in the reply, and
        /// failures retry like the other writes.
        /// </summary>
        public iResponse Set24VState(Data.Common.Power24VState state)
        {
            List<iResult> iResults = new List<iResult>();
            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();

            int temp_retryCount = 0;
            while (true)
            {
                //为O24V指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:O24V:{1}\0", '\x81', ((int)state).ToString()));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, "O24V", 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        #endregion

        #region IConSTSinglePressureControllerReadable 成员

        /// <summary>
        /// 打开电源
        /// </summary>
        /// <returns></returns>
        public iResponse Open24V()
        {
            // Open24V and Close24V only pick the enum value. The argument the device receives
            // comes from the numeric values of Power24VState.Open and Close.
            return Set24VState(Power24VState.Open);
        }

        /// <summary>
        /// 关闭电源
        /// </summary>
        /// <returns></returns>
        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Close);
        }
        #endregion

        #region IConSTHartSettable 成员

        /// <summary>
        /// Sends HARTSW with the item's numeric enum value in a hand-built write frame, and
        /// succeeds on a reply containing OK.
        /// </summary>
        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string command = "HARTSW";

            int temp_retryCount = 0;
            while (true)
            {
                //为HARTSW指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:HARTSW:{1}\0", '\x81',  ((int)item).ToString()));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                string resultContent = string.Empty;
                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }
        #endregion

        #region IConSTHartReadable 成员

        /// <summary>
        /// Reads MVAL as two value-and-unit pairs, Transmitter and Calibration. If the normal
        /// four-field parse fails with Fault2001, the same reply is parsed again as three fields,
        /// and the middle field is split on spaces to recover the missing separator.
        /// </summary>
        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            HartFunctionValue hfv = HartFunctionValue.Empty;
            string command = "MVAL";

            int temp_retryCount = 0;
            while (true)
            {
                //为MVAL指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:MVAL\0", '\x81'));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                string[] ss = new string[] { };
                // The first parse expects four fields: value, unit, value, unit. Only the two
                // values are checked numerically; the units are kept as raw text.
                if (AnalyseResult(out ss, out ec, result, command, 8, 4, 4))
                {
                    double v1 = double.NaN;
                    double v2 = double.NaN;
                    if (iAnalyzer.ICStringToDouble(ss[0], out v1) && iAnalyzer.ICStringToDouble(ss[2], out v2))
                    {
                        hfv.Transmitter = new ValueAndUnit(v1, ss[1]);
                        hfv.Calibration = new ValueAndUnit(v2, ss[3]);
                        return new iResponse<HartFunctionValue>(iResults, hfv);
                    }
                    else
                        ec = iErrorCode.Fault3001;
                }
                else if (ec == iErrorCode.Fault2001)
                {//ConST306的MVAL及STDY指令返回内容中接收值和变送器值之间没带`#`组合符，需特殊处理下。
                    // This second parse reuses the same result, so no extra request is sent. It
                    // runs only when the first parse failed with exactly Fault2001; other errors
                    // go straight to the retry step.
                    if (AnalyseResult(out ss, out ec, result, command, 7, 4, 3))
                    {
                        // Trims the middle field and collapses runs of spaces to one space, so
                        // Split gives no empty pieces between words. Leading and trailing spaces
                        // are already gone after the trim.
                        ss[1] = ss[1].Trim();
                        while (ss[1].Contains("  "))
                            ss[1] = ss[1].Replace("  ", " ");

                        // Example: fields {"100.5", " kPa   4.012 ", "mA"} give str = {"kPa",
                        // "4.012"}. That becomes Transmitter 100.5 kPa and Calibration 4.012 mA.
                        // Extra words after the second one are ignored.
                        string[] str = ss[1].Split(new char[] { ' ' });
                        if (str.Length < 2)
                        {
                            ec = iErrorCode.Fault3001; //无法解析
                        }
                        else
                        {
                            // Rebuilds the four-field layout that the first parse would have
                            // given, so the value and unit assignments below match the normal
                            // path.
                            string[] new_ss = new string[] { ss[0], str[0], str[1], ss[2] };

                            double v1 = double.NaN;
                            double v2 = double.NaN;
                            if (iAnalyzer.ICStringToDouble(new_ss[0], out v1) && iAnalyzer.ICStringToDouble(new_ss[2], out v2))
                            {
                                hfv.Transmitter = new ValueAndUnit(v1, new_ss[1]);
                                hfv.Calibration = new ValueAndUnit(v2, new_ss[3]);
                                return new iResponse<HartFunctionValue>(iResults, hfv);
                            }
                            else
                                ec = iErrorCode.Fault3001;
                        }
                    }
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<HartFunctionValue>(iResults, ec);
        }
        #endregion

        #region IConSTSwitchModifieable 成员

        /// <summary>
        /// Sends MSWI with the work type's numeric enum value as a hand-built write frame, and
        /// succeeds on a reply containing OK.
        /// </summary>
        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string command = "MSWI";

            int temp_retryCount = 0;
            while (true)
            {
                //为MSWI指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MSWI:{1}\0", '\x81', ((int)type).ToString()));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                string resultContent = string.Empty;
                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }

        #endregion

        #region IConSTSwitchReadable 成员

        /// <summary>
        /// Reads RSWI as four fields: a pressure value, its unit, a switch state and a trigger
        /// flag. All three parts must be valid for success. Otherwise the attempt fails, and the
        /// error code is set by whichever check failed last.
        /// </summary>
        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            SwitchTriggerValue stv = SwitchTriggerValue.Empty;
            string command = "RSWI";

            int temp_retryCount = 0;
            while (true)
            {
                //为RSWI指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:RSWI\0", '\x81'));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                string[] ss = new string[] { };
                // The reply must split into 4 fields. ss[0] through ss[3] are indexed below
                // without further length checks.
                if (AnalyseResult(out ss, out ec, result, command, 7, 3, 4))
                {
                    bool correct = true;
                    double trigError = double.NaN;
                    // The unit is checked with PressureUnit.IsUnit but parsed with
                    // Domain.Unit.Parse, so both must accept the same text.
                    if (iAnalyzer.ICStringToDouble(ss[0], out trigError) && PressureUnit.IsUnit(ss[1]))
                    {
                        stv.PressureValue = new Pressure(trigError, Domain.Unit.Parse(ss[1]));
                    }
                    else
                    {
                        ec = iErrorCode.Fault3001;
                        correct = false;
                    }

                    // Here "0" means Close and "1" means Open. This is the opposite of
                    // SetKeyboardState, which sends "0" for Open.
                    if (ss[2].Equals("0"))
                    {
                        stv.SwitchState = OpenCloseState.Close;
                    }
                    else if (ss[2].Equals("1"))
                    {
                        stv.SwitchState = OpenCloseState.Open;
                    }
                    else
                    {
                        ec = iErrorCode.Fault2003;
                        correct = false;
                    }

                    // A bad trigger flag sets Fault2003. This overwrites a Fault3001 from the
                    // pressure check, so a reply with several bad fields reports Fault2003.
                    if (ss[3].Equals("0"))
                    {
                        stv.IsTrigger = false;
                    }
                    else if (ss[3].Equals("1"))
                    {
                        stv.IsTrigger = true;
                    }
                    else
                    {
                        ec = iErrorCode.Fault2003;
                        correct = false;
                    }

                    // If any check failed, the loop falls through to the retry step with the ec
                    // set above. stv may already hold part of the parsed data, but it is not
                    // returned.
                    if (correct)
                        return new iResponse<SwitchTriggerValue>(iResults, stv);
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<SwitchTriggerValue>(iResults, ec);
        }

        #endregion

        #region IConSTSwitchModifieable 成员


        /// <summary>
        /// Sends MSTIO with no argument as a hand-built write frame, and succeeds on a reply
        /// containing OK.
        /// </summary>
        public iResponse UnlockSwitchTriggerState()
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string command = "MSTIO";

            int temp_retryCount = 0;
            while (true)
            {
                //为MSTIO指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MSTIO\0", '\x81'));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                string resultContent = string.Empty;
                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    if (resultContent.Contains("OK"))
                        return new iResponse(iResults);//正确
                    else
                        ec = iErrorCode.Fault3002;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(iResults, ec);
        }
        #endregion
        #region 基类方法

        /// <summary>
        /// Treats the device as present only if GetVersion succeeds and its raw reply text contains
        /// CONST735 (case-insensitively). Each call makes real requests and can take up to
        /// RetryCount + 1 attempts, with sleeps in between.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> rid = GetVersion();
            if (rid.IsCorrect)
            {
                if (isValsaRel(rid.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// On success, stores the reported type string as Name, replacing the name set at
        /// construction. On failure it returns an empty string and leaves Name unchanged.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> devType = GetDevType();

            if (devType.IsCorrect)
            {
                this.Name = devType.Result;
                return devType.Result;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Reads the serial number through GetCode, which is the OCODE command. On success it
        /// caches the number in SN; on failure it returns an empty string and leaves SN unchanged.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> sn = GetCode();

            if (sn.IsCorrect)
            {
                this.SN = sn.Result;
                return sn.Result;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Case-insensitive substring test, done by upper-casing the input. The argument must not
        /// be null, since ToUpper is called on it.
        /// </summary>
        private bool isValsaRel(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CONST735"))
                return true;
            else
                return false;
        }

        #endregion

        #region 扩展信息读取

        /// <summary>
        /// 获取标准表的型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceType()
        {
            // Reads OTYPE like GetDevType, but as a hand-built binary read frame: '\x81',
            // ":R:OTYPE" and a NUL. It does not set Name.
            string command = "OTYPE";

            List<iResult> iResults = new List<iResult>();
            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();

            int temp_retryCount = 0;
            while (true)
            {
                //为OTYPE指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\x81', command));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    return new iResponse<string>(iResults, resultContent);
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(iResults, ec, resultContent);
        }

        /// <summary>
        /// 获取标准表的编号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceNumber()
        {
            // Reads OCODE as a hand-built binary read frame. The parsing and retry behaviour match
            // GetSerialNumber, but SN is not updated.
            string command = "OCODE";

            List<iResult> iResults = new List<iResult>();
            string resultContent = string.Empty;
            iErrorCode ec = new iErrorCode();

            int temp_retryCount = 0;
            while (true)
            {
                //为OCODE指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\x81', command));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));
                iResults.Add(result);

                if (AnalyseResult(out resultContent, out ec, result, command, 4, 3))
                {
                    return new iResponse<string>(iResults, resultContent);
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(iResults, ec, resultContent);
        }

        /// <summary>
        /// Same frame, parsing and retries as GetPressureRange, but it does not touch the
        /// PressureRange cache. Each call queries the device again.
        /// </summary>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            string command = "ORAN";

            List<iResult> iResults = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            int temp_retryCount = 0;
            while (true)
            {
                //为ORAN指令特殊处理以兼容指令
                byte[] bytes_command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN\0", '\x81'));
                iResult result = base.Execute(new iBinaryCommand(bytes_command));

                iResults.Add(result);

                string[] ss = new string[] { };
                if (AnalyseResult(out ss, out ec, result, command, 6, 3, 3))
                {
                    bool correct = true;
                    double low = double.NaN;
                    double high = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(ss[0], out low) || !iAnalyzer.ICStringToDouble(ss[1], out high))
                        correct = false;
                    if (!PressureUnit.IsUnit(ss[2]))
                        correct = false;

                    if (correct)
                        return new iResponse<PressureRange>(iResults, new PressureRange(low, high, PressureUnit.Parse(ss[2])));
                    else
                        ec = iErrorCode.Fault3001;
                }

                temp_retryCount++;
                if (temp_retryCount > this.RetryCount)//重复次数已到
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureRange>(iResults, ec);
        }

        #endregion
    }
}
