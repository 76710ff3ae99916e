/*
 * Drives a pressure controller over a serial or TCP/UDP link by sending short text commands and
 * turning the replies into pressure, voltage, state and text values. Most operations follow one
 * pattern: build a command, either through Execute with a read or write mark or as a raw Latin-1
 * byte frame that opens with char 0x81 and ends with NUL. Each exchange is appended to a result
 * list, the reply is checked and split by AnalyseResult, the fields are parsed, and the whole
 * exchange is retried up to RetryCount more times with a RetryTimeSpan pause between attempts.
 * Several getters send the same OCONT:3 status request and differ only in the arguments given to
 * AnalyseResult, so each one reads a different part of that reply. Every constructor runs
 * ConstructDefaultInfo, which switches the link to Latin-1 so the frame bytes go out unchanged.
 * IsExist, GetName and GetSN build on the version, type and code reads, and the last two also
 * store their result in Name and SN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO.Ports;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.ValsaRel;
using Selbera.Comm.Device.ValsaRel.Data;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// ConST711设备。
    /// </summary>
    [Serializable]
    public class ConST711 : ConSTBaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IResettable,
        IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable, IPressureZeroable, IPressureSetValueModifiable, IPressureStableStateReadable, IPressureControlModeModifiable,
        IMeasureValueReadable_mV, IKeyboardLockable, IPressureControllerDataReadable_AllData, IMeasureValueReadable, I24VStateChangable, IMeasureValueReadable_Switch, IStepPressureController
    {

        #region 构造函数

        /// <summary>
        /// 指定TCP/IP参数，初始化ConST711设备对象。
        /// </summary>
        /// <param name="ipAddress">本机IP地址。</param>
        /// <param name="port">TCP/UDP端口号。</param>
        /// <param name="isConnectionOriented">通信方式，true：面向连接的TCP/IP，false：面向无连接的UDP/IP。</param>
        public ConST711(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends by calling ConstructDefaultInfo, so the default settings, Name
            // and Latin-1 encoding are applied whichever transport the base constructor set up.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 指定TCP/IP参数，初始化ConST711设备对象，采用面向连接协议。
        /// </summary>
        /// <param name="ipAddress">本机IP地址。</param>
        /// <param name="port">TCP/UDP端口号。</param>
        public ConST711(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// COM连接方式构造。
        /// </summary>
        /// <param name="serialPortName">COM端口名称。</param>
        /// <param name="baudrate">波特率。</param>
        /// <param name="databits">数据位，取值范围5~8。</param>
        /// <param name="stopBits">停止位。</param>
        /// <param name="parity">奇偶校验形式。</param>
        public ConST711(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 缺省参数的COM(RS232)连接方式构造。
        /// </summary>
        /// <param name="serialPortName">COM端口号。</param>
        public ConST711(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.Two, Parity.None) )
        {
            // The serial settings passed to the base here are the same values that
            // ConstructDefaultInfo registers as the device defaults, so a port opened by name
            // alone starts with those settings.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 以通信设置对象创建设备对象。
        /// 常用于设备解析类反射构造。
        /// </summary>
        /// <param name="settings">通信设置对象。</param>
        public ConST711(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 以实现了ICommClient的类实例构造。
        /// </summary>
        /// <param name="commInstance">ICommClient的实例。</param>
        public ConST711(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared setup for every constructor; it works on CommInstance, which the base constructor
        /// has already provided by the time this runs.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Records the default communication settings for this model; the same argument values
            // appear in the one-argument serial constructor.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.Two, Parity.None));
            Name = "ConST711";
            // Latin-1 maps each char from 0 to 255 to exactly one byte, so the 0x81 lead char and
            // the NUL terminator in the hand-built frames become single bytes, and reply bytes
            // decode back one char per byte.
            CommInstance.Settings.Encoding = Encoding.GetEncoding("iso-8859-1");
            // Passes the modified settings object back to the client through SetCommSettings, so
            // the encoding change is applied to the client and not only stored on Settings.
            CommInstance.SetCommSettings(CommInstance.Settings);
        }

        #endregion

        #region IVersionReadable 成员

        /// <summary>
        /// 获取版本信息。
        /// </summary>
        /// <returns>返回版本信息对象。</returns>
        public iResponse<iVersion> GetiVersion()
        {
            // Reads the version with the OVER command and, unlike GetVersion, parses it into an
            // iVersion and checks that it names this model.
            String command = "OVER";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            // Retry loop shared by most methods: attempt i runs, and after a failure the loop
            // stops once i reaches RetryCount, otherwise it sleeps and tries again. With
            // RetryCount = 2 there are up to three attempts (i = 0, 1, 2) and two sleeps, and
            // there is no sleep after the last attempt.
            for (int i = 0; true; i++)
            {
                // Every exchange goes into resultlist, including failed ones, so the caller can
                // see every attempt made.
                iResult result = Execute(RWMark.Read, command, new string[] { }); resultlist.Add(result);
                // AnalyseResult checks the reply against the command name, places the extracted
                // text in resultString and sets errorcode when the reply is unusable; a false
                // result falls through to the retry check.
                if (AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                {
                    // The version text is parsed with iAnalyzer.SELVENOVersionToiVersion, and its
                    // Prefix is then used for the model check.
                    iVersion version = iAnalyzer.SELVENOVersionToiVersion(resultString);
                    // A well-formed reply from another model is not retried: the parsed version is
                    // still returned, but with Fault3001.
                    if (isConST711(version.Prefix))
                        return new iResponse<iVersion>(resultlist, version);
                    else
                        return new iResponse<iVersion>(resultlist, iErrorCode.Fault3001, version);
                }
                else if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Reached only after all attempts fail; it carries the errorcode from the last
            // AnalyseResult call and iVersion.Empty.
            return new iResponse<iVersion>(resultlist, errorcode, iVersion.Empty);
        }

        #endregion

        #region IVersionStringReadable 成员

        /// <summary>
        /// 获取版本信息字符串。
        /// </summary>
        /// <returns>返回版本信息字符串对象。</returns>
        public iResponse<string> GetVersion()
        {
            // Sends the same OVER request as GetiVersion but returns the raw text without a model
            // check; IsExist applies that check to this string.
            String command = "OVER";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Read, command, new string[] { }); resultlist.Add(result);
                if (AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                    return new iResponse<string>(resultlist, resultString);
                else if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // On failure the string returned is whatever the last AnalyseResult call placed in
            // resultString, next to that call's error code.
            return new iResponse<String>(resultlist, errorcode, resultString);
        }

        #endregion

        #region IDevTypeModifiable 成员

        /// <summary>
        /// 获取设备类型。
        /// </summary>
        /// <returns>返回设备类型字符串对象。</returns>
        public iResponse<string> GetDevType()
        {
            // OTYPE read; GetName uses it and stores the text in Name.
            String command = "OTYPE";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Read, command, new string[] { }); resultlist.Add(result);
                if (AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                    return new iResponse<string>(resultlist, resultString);
                else if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(resultlist, errorcode, resultString);
        }

        /// <summary>
        /// 设置设备类型。
        /// </summary>
        /// <param name="type">设备类型，该参数的合法值为常数SetDevType.OnlyTE和SetDevType.BothTEandIC。</param>
        /// <returns>修改成功返回0。修改失败返回小于0的错误码。</returns>
        [Obsolete("ConST711不可设置设备类型", true)]
        public iResponse SetDevType(String type)
        {
            // The Obsolete attribute with error set to true makes any call a compile error, so
            // this body is never reached from compiled callers; it only satisfies the interface.
            return new iResponse();
        }

        #endregion

        #region ISerialNumberModifiable 成员

        /// <summary>
        /// 读取设备编号：长度小于64个字符。
        /// </summary>
        /// <returns>设备编号。</returns>
        public iResponse<String> GetSerialNumber()
        {
            // OCODE read; GetCode and therefore GetSN both route through this method.
            String command = "OCODE";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Read, command, new string[] { }); resultlist.Add(result);
                if (AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                    return new iResponse<string>(resultlist, resultString);
                else if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<String>(resultlist, errorcode, resultString);
        }
        /// <summary>
        /// 修改设备编号：6位数字。
        /// </summary>
        /// <param name="code">设备编号。</param>
        /// <returns>修改成功返回0。修改失败返回小于0的错误码。</returns>
        [Obsolete("ConST711不可设置设备编号", true)]
        public iResponse SetSerialNumber(String code)
        {
            // As with SetDevType, the error-level Obsolete attribute blocks every call at compile
            // time.
            return new iResponse();
        }

        #endregion

        #region IResettable 成员

        /// <summary>
        /// 恢复默认设置。
        /// </summary>
        /// <returns>复位结果。</returns>
        public iResponse Reset()
        {
            // CPINIT is sent as a write with the single argument "0".
            String command = "CPINIT";
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command, new string[] { "0" }); resultlist.Add(result);
                string value;
                // The else binds to the inner if. A reply that AnalyseResult rejects keeps its own
                // errorcode, while a well-formed reply without "OK" becomes Fault3002; both cases
                // then go on to the retry check.
                if (this.AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                // Runs whether or not a reply was analysed, so a device that keeps answering
                // without "OK" is tried RetryCount + 1 times before Fault3002 is returned.
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        #endregion

        #region IPressureMeasurementReadable 成员

        /// <summary>
        /// 获取当前测量值。
        /// </summary>
        /// <returns>当前测量值，该返回值的Value属性和Unit属性均有效。</returns>
        public iResponse<Pressure> GetPressure()
        {
            // MPV reads the live measurement as a number and a unit.
            String command = "MPV";
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Read, command, new string[] { }); resultlist.Add(result);
                string[] value = new string[] { };
                // This overload splits the reply into an array; the two fields read below are the
                // number and the unit text.
                if (this.AnalyseResult(out value, out errorcode, result, command, 5, 3, 2))
                {
                    // Example: fields ["12.5", "X"] where PressureUnit.IsUnit("X") is true give
                    // Pressure(12.5, PressureUnit.Parse("X")). A non-numeric value or an unknown
                    // unit sets Fault3001 and leads to a retry.
                    double v; if (iAnalyzer.ICStringToDouble(value[0], out v))
                    {
                        if (PressureUnit.IsUnit(value[1]))
                            return new iResponse<Pressure>(resultlist, new Pressure(v, PressureUnit.Parse(value[1])));
                        else
                            errorcode = iErrorCode.Fault3001;
                    }
                    else
                    {
                        errorcode = iErrorCode.Fault3001;
                    }
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // No pressure value is supplied on failure, only the collected exchanges and the last
            // error code.
            return new iResponse<Pressure>(resultlist, errorcode);

        }

        #endregion

        #region IPressureRangeReadable 成员

        /// <summary>
        /// 获取标准件的量程。
        /// 注意：本函数用来获取标准件的量程，而不是内部气压传感器的量程。
        /// </summary>
        /// <returns>量程。Value1属性和Value2属性有效。Value1属性为较小值，Value2属性为较大值。</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // Sends ORAN as a hand-built frame instead of through Execute; the reply is parsed the
            // same way as in GetPressureControlRange and GetStandardDevicePressureRange.
            String command = "ORAN";
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                // The frame is the char 0x81, then ":R:ORAN", then NUL, which is 9 bytes in
                // Latin-1; the frame is rebuilt identically on each attempt.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:R:ORAN\0", (char)0x81));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                string[] value = new string[] { };
                // The reply is split into three fields: lower bound, upper bound and unit text.
                if (this.AnalyseResult(out value, out errorcode, result, command, 6, 3, 3))
                {
                    // All three fields must parse; any one failing sets Fault3001 for the whole
                    // reply and triggers a retry.
                    Boolean isParseSucceed = true;
                    Double v1 = double.NaN; if (!iAnalyzer.ICStringToDouble(value[0], out v1)) isParseSucceed = false;
                    Double v2 = double.NaN; if (!iAnalyzer.ICStringToDouble(value[1], out v2)) isParseSucceed = false;
                    if (!PressureUnit.IsUnit(value[2])) 
                        isParseSucceed = false;
                    // The bounds are passed in reply order, so PressureRange receives the first
                    // field as Value1 and the second as Value2.
                    if (isParseSucceed)
                        return new iResponse<PressureRange>(resultlist, new PressureRange(v1, v2, PressureUnit.Parse(value[2])));
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Failure returns no range, only the exchanges and the last error code.
            return new iResponse<PressureRange>(resultlist, errorcode);
        }

        /// <summary>
        /// 获取压力控制量程。
        /// </summary>
        /// <returns>量程。Value1属性和Value2属性有效。Value1属性为较小值，Value2属性为较大值。</returns>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            // Same ORAN command and the same three-field parse as GetPressureRange, but sent
            // through Execute with a read mark instead of a raw frame.
            String command = "ORAN";
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Read, command, new string[] { }); resultlist.Add(result);
                string[] value = new string[] { };
                if (this.AnalyseResult(out value, out errorcode, result, command, 6, 3, 3))
                {
                    Boolean isParseSucceed = true;
                    Double v1 = double.NaN; if (!iAnalyzer.ICStringToDouble(value[0], out v1)) isParseSucceed = false;
                    Double v2 = double.NaN; if (!iAnalyzer.ICStringToDouble(value[1], out v2)) isParseSucceed = false;
                    if (!PressureUnit.IsUnit(value[2]))
                        isParseSucceed = false;
                    if (isParseSucceed)
                        return new iResponse<PressureRange>(resultlist, new PressureRange(v1, v2, PressureUnit.Parse(value[2])));
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureRange>(resultlist, errorcode);
        }
        #endregion

        #region IPressureUnitModifiable 成员

        /// <summary>
        /// 获取气压单位。
        /// </summary>
        /// <returns>气压单位。</returns>
        public iResponse<Unit> GetPressureUnit()
        {
            // OCONT is the shared status request; it is sent as a write with the suffix ":3".
            String command = "OCONT";
            List<iResult> resultlist = new List<iResult>(); 
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();
            
            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command + ":3", new String[] { });resultlist.Add(result);
                // The numeric arguments decide which part of the OCONT reply becomes resultString.
                // GetTargetPressure, GetPressureStableState, GetPressureControlMode and the
                // measure-value readers send the same request with different arguments.
                if (AnalyseResult(out resultString, out errorcode, result, command, 15, 4))
                {
                    // The extracted text must be a recognised pressure unit; otherwise Fault3001
                    // is set and the request is repeated.
                    if (PressureUnit.IsUnit(resultString))
                    {
                        return new iResponse<Unit>(resultlist,PressureUnit.Parse(resultString));
                    }
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Returns PressureUnit.unknown as the value when no attempt produced a valid unit.
            return new iResponse<Unit>(resultlist, errorcode, PressureUnit.unknown);
        }

        /// <summary>
        /// 设置气压单位。
        /// </summary>
        /// <param name="unit">气压单位。</param>
        /// <returns>修改结果。</returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            // resultString is filled by AnalyseResult and then tested for "OK".
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            String s = String.Empty;
            // The unit is mapped to its device text through UnitIDConverter. An unmapped unit
            // returns Fault4000 at once, with an empty result list and nothing sent.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                s = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(resultlist, iErrorCode.Fault4000);

            for (int i = 0; true; i++)
            {
                // With mapped text s, the frame is 0x81, then ":W:OUNIT:", then s, then NUL.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:W:OUNIT:{1}\0", (char)0x81,s));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                // The reply is checked against the literal "OUNIT", because no command variable is
                // kept in this method.
                if (this.AnalyseResult(out resultString, out errorcode, result, "OUNIT", 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        #endregion

        #region IPressureZeroable 成员

        /// <summary>
        /// 对压力传感器校零。保证归零之前气体出口已经通向大气。
        /// </summary>
        /// <returns>归零结果。</returns>
        public iResponse PressureZero()
        {
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                // The zero command carries no argument; success depends only on the reply
                // containing "OK".
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:W:OZERO\0", (char)0x81));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                // Same dangling-else shape as Reset: a rejected reply keeps AnalyseResult's code,
                // and a reply without "OK" becomes Fault3002.
                if (this.AnalyseResult(out resultString, out errorcode, result, "OZERO", 4, 3))
                    if (resultString.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        #endregion

        #region IPressureSetValueModifiable 成员

        /// <summary>
        /// 获取微压控制器的压力设定值。
        /// </summary>
        /// <returns>读取到的压力设定值。</returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            // Reads the set point from the shared OCONT:3 reply, taking a value and unit pair from
            // a different position than the other OCONT readers.
            String command = "OCONT";
            List<iResult> resultlist = new List<iResult>();
            String[] value = new String[] { };
            iErrorCode errorcode = new iErrorCode(); 
            // p stays a default Pressure unless both fields parse, so a failed read returns a
            // default Pressure alongside the error code.
            Pressure p = new Pressure();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command + ":3", new String[] { }); resultlist.Add(result);
                // The last argument asks for two fields: value text first, unit text second.
                if (AnalyseResult(out value, out errorcode, result, command, 15, 7, 2))
                {
                    Double v; if (iAnalyzer.ICStringToDouble(value[0], out v))
                    {
                        if (PressureUnit.IsUnit(value[1]))
                        {
                            // Only assigned on full success, right before returning.
                            p = new Pressure(v, PressureUnit.Parse(value[1]));
                            return new iResponse<Pressure>(resultlist, p);
                        }
                        else
                            errorcode = iErrorCode.Fault3001;
                    }
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(resultlist, errorcode, p);
        }

        /// <summary>
        /// 设置微压控制器的压力设定值。
        /// </summary>
        /// <param name="p">要设置的压力设定值。</param>
        /// <returns>指令执行结果。</returns>
        public iResponse SetTargetPressure(Pressure p)
        {
            // The set point is written as CSV followed by the value and the unit text.
            String command = "CSV";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            string unitString = string.Empty;
            // Unmapped units return Fault4000 before anything is sent, as in SetPressureUnit.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(p.Unit))
                unitString = UnitIDConverter.UnitStringDictionary[p.Unit];
            else
                return new iResponse(resultlist, iErrorCode.Fault4000);

            for (int i = 0; true; i++)
            {
                // Example: for p.Value = 100 and a unit whose mapped text is u, the command is
                // "CSV:" + DataConverter.DoubleToICString(100) + ":" + u. The number format comes
                // entirely from DoubleToICString.
                iResult result = Execute(RWMark.Write, command + ":" + DataConverter.DoubleToICString(p.Value) + ":" + unitString, new string[] { }); resultlist.Add(result);
                if (this.AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                    if (resultString.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }
        #endregion

        #region IPressureStableStateReadable 成员

        /// <summary>
        /// 获取压力是否已经稳定。
        /// </summary>
        /// <returns>压力稳定状态：PressureStableState.Unstable或PressureStableState.Stable或PressureStableState.Unavailable。</returns>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            // Stability flag read from the shared OCONT:3 reply.
            String command = "OCONT";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command + ":3", new string[] { }); resultlist.Add(result);
                if (this.AnalyseResult(out resultString, out errorcode, result, command, 15, 10))
                {
                    // Only "0" and "1" are accepted. Any other text, including spaces around a
                    // digit, sets Fault3001 and retries; after the last attempt Unavailable is
                    // returned.
                    switch (resultString)
                    {
                        case "0": return new iResponse<PressureStableState>(resultlist, PressureStableState.Unstable);
                        case "1": return new iResponse<PressureStableState>(resultlist, PressureStableState.Stable);
                        default: errorcode = iErrorCode.Fault3001; break;
                    }
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Unavailable is returned as the value together with the last error code.
            return new iResponse<PressureStableState>(resultlist, errorcode, PressureStableState.Unavailable);
        }

        /// <summary>
        /// 判断压力是否已经稳定。
        /// </summary>
        /// <returns>如果已经稳定返回0。</returns>
        public iResponse IsPressureStable()
        {
            // A single GetPressureStableState call, with its retries, decides the result; no
            // further polling happens here.
            iResponse<PressureStableState> result = this.GetPressureStableState();
            // Stable gives success, Unstable gives Fault3003, and a failed read passes its own
            // error code through; all three cases keep the exchanges in Content.
            if (result.IsCorrect)
                if (result.Result == PressureStableState.Stable)
                    return new iResponse(result.Content);
                else
                    return new iResponse(result.Content, iErrorCode.Fault3003);
            else
                return new iResponse(result.Content, result.ErrorCode);
        }

        #endregion

        #region IPressureControlModeModifiable 成员

        /// <summary>
        /// 获取压力控制模式。
        /// </summary>
        /// <returns>PressureControlMode.Measure或PressureControlMode.Control或PressureControlMode.Unavailable。</returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            // Control mode read from the shared OCONT:3 reply: "0" means Measure and "1" means
            // Control.
            String command = "OCONT";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();
            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command + ":3", new string[] { }); resultlist.Add(result);
                // Uses the same reply as the other OCONT readers, with different arguments so that
                // the mode flag is extracted.
                if (this.AnalyseResult(out resultString, out errorcode, result, command, 15, 11))
                {
                    switch (resultString)
                    {
                        case "0": return new iResponse<PressureControlMode>(resultlist, PressureControlMode.Measure);
                        case "1": return new iResponse<PressureControlMode>(resultlist, PressureControlMode.Control);
                        default: errorcode = iErrorCode.Fault3001; break;
                    }
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Unavailable is returned when no attempt yields "0" or "1".
            return new iResponse<PressureControlMode>(resultlist, errorcode, PressureControlMode.Unavailable);
        }

        /// <summary>
        /// 设置压力控制模式。
        /// </summary>
        /// <param name="mode">压力控制模式：PressureControlMode.Measure或PressureControlMode.Control。</param>
        /// <returns>修改成功返回0，失败返回负数错误码。</returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            // The mode is written with CSTDY.
            String command = "CSTDY";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();
            for (int i = 0; true; i++)
            {
                // The argument is the enum's underlying integer, so the codes the device receives
                // depend on how PressureControlMode numbers its members.
                iResult result = Execute(RWMark.Write, command + ":" + ((int)mode).ToString(), new string[] { }); resultlist.Add(result);
                // Same dangling-else shape as Reset: a reply without "OK" is turned into
                // Fault3002.
                if (this.AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                    if (resultString.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        /// <summary>
        /// 强制设备切换到压力控制模式。
        /// </summary>
        /// <returns>切换结果。成功返回0。</returns>
        public iResponse ChangeToPressureControl()
        {
            // Thin wrapper; the retry behaviour and error codes are those of
            // SetPressureControlMode.
            return this.SetPressureControlMode(PressureControlMode.Control);
        }

        /// <summary>
        /// 强制设备切换到压力测量模式。
        /// </summary>
        /// <returns>切换结果。成功返回0。</returns>
        public iResponse ChangeToPressureMeasure()
        {
            return this.SetPressureControlMode(PressureControlMode.Measure);
        }

        #endregion

        #region IMeasureValueReadable_mV 成员

        /// <summary>
        /// 获取当前测量值(mV)。
        /// </summary>
        /// <returns>当前测量值。</returns>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            // Reads the electrical measurement from the shared OCONT:3 reply and converts it to
            // millivolts.
            String command = "OCONT";
            List<iResult> resultlist = new List<iResult>();
            String[] value = new String[] { };
            iErrorCode errorcode = new iErrorCode();
            // v stays a default Voltage unless parsing succeeds, so a failed read returns that
            // default with the error.
            Voltage v = new Voltage();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command + ":3", new string[] { }); resultlist.Add(result);
                // Asks for two fields, number and unit, at a different position of the OCONT reply
                // than GetTargetPressure.
                if (AnalyseResult(out value, out errorcode, result, command, 15, 5, 2))
                {
                    Double vd; if (iAnalyzer.ICStringToDouble(value[0], out vd))
                    {
                        // The unit must be recognised by VoltageUnit; otherwise the reply counts
                        // as malformed (Fault3001).
                        if (VoltageUnit.IsUnit(value[1]))
                        {
                            v = new Voltage(vd, VoltageUnit.Parse(value[1]));
                            // The value is returned after ToUnit(VoltageUnit.mV), so a reading
                            // given in another voltage unit comes back expressed in millivolts.
                            return new iResponse<Voltage>(resultlist, v.ToUnit(VoltageUnit.mV));
                        }
                        else
                            errorcode = iErrorCode.Fault3001;
                    }
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Voltage>(resultlist, errorcode, v);
        }

        #endregion

        #region IMeasureValueReadable 成员

        /// <summary>
        /// 获取当前测量值。不限制数值类型。
        /// </summary>
        /// <returns>当前测量值。</returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            // Same fields as GetMeasureValue_mV, but the unit text is not checked, so any unit
            // string the device sends is returned as is; GetMeasureValue_Switch relies on this to
            // see "SW".
            String command = "OCONT";
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command + ":3", new string[] { }); resultlist.Add(result);
                string[] value = new string[] { };
                if (AnalyseResult(out value, out errorcode, result, command, 15, 5, 2))
                {
                    // Only the number must parse; a non-numeric value sets Fault3001 and leads to
                    // a retry.
                    Double v; if (iAnalyzer.ICStringToDouble(value[0], out v))
                        return new iResponse<ValueAndUnit>(resultlist, new ValueAndUnit(v, value[1]));
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<ValueAndUnit>(resultlist, errorcode);
        }

        #endregion

        #region IMeasureValueReadable_Switch 成员

        /// <summary>
        /// 获取当前测量值。
        /// </summary>
        /// <returns>当前测量值。</returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Reuses GetMeasureValue, so its retries and error codes apply unchanged.
            iResponse<ValueAndUnit> v = this.GetMeasureValue();
            // The unit must be exactly "SW"; then the value 0.0 gives Open and 1.0 gives Close.
            // Any other number, for example 0.5, or any other unit gives Fault3001 at once,
            // without another device read.
            if (!v.IsCorrect)
                return new iResponse<OpenCloseState>(v.Content, v.ErrorCode);
            else if(v.Result.Unit !="SW")
                return new iResponse<OpenCloseState>(v.Content, iErrorCode.Fault3001);
            else if (v.Result.Value == 0.0)
                return new iResponse<OpenCloseState>(v.Content, OpenCloseState.Open);
            else if (v.Result.Value == 1.0)
                return new iResponse<OpenCloseState>(v.Content, OpenCloseState.Close);
            else
                return new iResponse<OpenCloseState>(v.Content, iErrorCode.Fault3001);
        }

        #endregion

        #region IKeyboardLockable 成员

        /// <summary>
        /// The state is written with OLOCK.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            string command = "OLOCK";

            for (int i = 0; true; i++)
            {
                // Close is sent as "0" and every other state as "1".
                iResult result = Execute(RWMark.Write, command, new string[] { state == OpenCloseState.Close ? "0" : "1" });resultlist.Add(result);
                string value;
                if (AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        public iResponse LockKeyboard()
        {
            // LockKeyboard passes Open, so it sends "1"; UnlockKeyboard passes Close, so it sends
            // "0".
            return this.SetKeyboardState(OpenCloseState.Open);
        }

        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Close);
        }
        #endregion

        #region IPressureControllerDataReadable_AllData 成员

        /// <summary>
        /// 获取全部数据。
        /// 合并读取相关命令。
        /// </summary>
        /// <returns>全部数据。</returns>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            // Reads the whole OCONT:3 status in one exchange and fills every field of
            // PressureControllerData_AllData, instead of the separate reads the other OCONT
            // getters perform.
            String command = "OCONT";
            List<iResult> resultlist = new List<iResult>();
            String[] value = new String[]{};
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                // This exchange alone runs under a custom iPolicy passed to Execute; the other
                // methods use the default Execute overload.
                iResult result = Execute(new iPolicy(1000, 200, 1, new char[1]), RWMark.Write, command + ":3", new string[] { }); resultlist.Add(result);
                // The reply is split into an array. Fields 0 and 1 hold the current pressure, 2
                // and 3 the electrical value and unit, 4 and 5 the target pressure, 7 the stable
                // flag, 8 the control mode and 10 the busy flag; fields 6 and 9 are not read.
                if (AnalyseResult(out value, out errorcode, result, command, 15, 3, 12))
                {
                    // Only numeric and pressure-unit fields affect this flag. Unexpected text in
                    // the stable, mode or busy flags falls back to a default and does not fail the
                    // parse.
                    Boolean isParsingSucceed = true;
                    PressureControllerData_AllData data = PressureControllerData_AllData.Empty;
                    Double v; if(!iAnalyzer.ICStringToDouble(value[0], out v)) isParsingSucceed = false;
                    
                    Unit unit = Unit.unknown;
                    if (!PressureUnit.TryParse(value[1], out unit)) isParsingSucceed = false;
                    // The pressure is built even when a parse failed; in that case the data is
                    // discarded by the check below, so a partly filled object is never returned.
                    data.CurrentPressure = new Pressure(v, unit);
                    // The electrical unit is copied as raw text, with no validation.
                    data.ElectricalUnit = value[3];
                    
                    // ElectricalValue is assigned only when the number parses; a failure leaves
                    // the Empty default in place and marks the parse as failed.
                    Double ev; if (!iAnalyzer.ICStringToDouble(value[2], out ev)) isParsingSucceed = false;
                    else data.ElectricalValue = ev;
                    
                    Double v2; if (!iAnalyzer.ICStringToDouble(value[4], out v2)) isParsingSucceed = false;

                    Unit unit2 = Unit.unknown;
                    if (!PressureUnit.TryParse(value[5], out unit2)) isParsingSucceed = false;
                    data.TargetPressure = new Pressure(v2, unit2);
                    // Field 7: "0" gives Unstable, "1" gives Stable, and anything else gives
                    // Unavailable.
                    if (value[7] == "0") data.StableState = PressureStableState.Unstable;
                    else if (value[7] == "1") data.StableState = PressureStableState.Stable;
                    else data.StableState = PressureStableState.Unavailable;
                    // Field 8 follows the same mapping as GetPressureControlMode, except that
                    // unknown text gives Unavailable instead of an error.
                    if (value[8] == "0") data.ControlMode = PressureControlMode.Measure;
                    else if (value[8] == "1") data.ControlMode = PressureControlMode.Control;
                    else data.ControlMode = PressureControlMode.Unavailable;
                    // IsError is always false on the returned object; no field of the reply feeds
                    // it.
                    data.IsError = false;
                    // Only "0" means not busy. "1" and any unexpected text both mean busy.
                    if (value[10] == "0") data.IsBusy = false;
                    else if (value[10] == "1") data.IsBusy = true;
                    else data.IsBusy = true;
                    // All four numeric and unit parses must succeed for the data to be returned;
                    // otherwise Fault3001 is set and the whole request is repeated.
                    if (isParsingSucceed)
                        return new iResponse<PressureControllerData_AllData>(resultlist, data);
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureControllerData_AllData>(resultlist, errorcode);
        }
        #endregion

        #region IStepPressureController 成员

        /// <summary>
        /// 设置步长值。
        /// </summary>
        /// <param name="stepValue">步长值。</param>
        /// <returns>指令执行结果。</returns>
        public iResponse SetStepValue(double stepValue)
        {
            // Writes the step size with CPSTEP.
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            String command = "CPSTEP";

            for (int i = 0; true; i++)
            {
                // The step value is formatted with DataConverter.DoubleToICString and sent as the
                // single argument.
                iResult result = Execute(RWMark.Write, command, new string[] { DataConverter.DoubleToICString(stepValue) }); resultlist.Add(result);
                string value;
                if (AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        /// <summary>
        /// 移动一个步长点。
        /// </summary>
        /// <returns>移动结果。</returns>
        public iResponse StepAddPressure()
        {
            // CPADD moves up by one step, using the step size last set with SetStepValue.
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            String command = "CPADD";

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command, new string[] { }); resultlist.Add(result);
                string value;
                if (AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Only on the failure path, the last error code is passed through
            // InchingErrorCode.ParseOnePiston before being returned; success returns directly,
            // without this step.
            errorcode = InchingErrorCode.ParseOnePiston(errorcode);
            return new iResponse(resultlist, errorcode);
        }

        /// <summary>
        /// 减少一个步长点。
        /// </summary>
        public iResponse StepLessPressure()
        {
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            // CPDEC is the downward counterpart of CPADD and has the same error-code handling.
            String command = "CPDEC";

            for (int i = 0; true; i++)
            {
                iResult result = Execute(RWMark.Write, command, new string[] { }); resultlist.Add(result);
                string value;
                if (AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Same failure-only error translation as in StepAddPressure.
            errorcode = InchingErrorCode.ParseOnePiston(errorcode);
            return new iResponse(resultlist, errorcode);
        }

        #endregion

        #region IDeviceCodeModifiable 成员

        /// <summary>
        /// 获取设备编号。
        /// </summary>
        /// <returns>设备编号。</returns>
        public iResponse<string> GetCode()
        {
            // Serves GetSN, so the serial number is read with the OCODE command.
            return this.GetSerialNumber();
        }

        #endregion

        #region IMeasureItemModifiable 成员

        /// <summary>
        /// 设置测量功能。
        /// </summary>
        /// <param name="item">测量功能。</param>
        /// <returns>修改结果。</returns>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            // Sets the measure item with MCONE, as a raw frame.
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                // The argument text is item.ToString(), so the string form of the MeasureItem
                // value is exactly what the device receives.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:W:MCONE:{1}\0", (char)0x81, item.ToString()));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                // The reply is checked against the literal "MCONE", because no command variable is
                // kept here.
                if (this.AnalyseResult(out resultString, out errorcode, result, "MCONE", 4, 3))
                    if (resultString.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        #endregion

        #region I24VStateChangable 成员

        /// <summary>
        /// 设置24V状态。
        /// </summary>
        /// <param name="state">24V状态。</param>
        /// <returns>修改结果。</returns>
        public iResponse Set24VState(Power24VState state)
        {
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                // The 24 V state is sent with O24V as the enum's underlying integer, so the device
                // codes depend on the Power24VState declaration.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:W:O24V:{1}\0", (char)0x81, ((int)state).ToString()));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                // A reply without "OK" becomes Fault3002 and the frame is sent again, up to
                // RetryCount more times.
                if (this.AnalyseResult(out resultString, out errorcode, result, "O24V", 4, 3))
                    if (resultString.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        /// <summary>
        /// 开启24V电源。
        /// </summary>
        /// <returns>修改结果。</returns>
        public iResponse Open24V()
        {
            // Thin wrapper over Set24VState with Open; Close24V does the same with Close.
            return this.Set24VState(Power24VState.Open);
        }

        /// <summary>
        /// 关闭24V电源。
        /// </summary>
        /// <returns>修改结果。</returns>
        public iResponse Close24V()
        {
            return this.Set24VState(Power24VState.Close);
        }
        #endregion

        #region IPressureModeSettable 成员

        /// <summary>
        /// 设置HART功能。
        /// </summary>
        /// <param name="item">HART功能项。</param>
        /// <returns>修改结果。</returns>
        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            String command = "HARTSW";

            for (int i = 0; true; i++)
            {
                // The HART function is selected with HARTSW, using the integer value of the
                // HartFunctionItem enum.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:W:HARTSW:{1}\0", (char)0x81, ((int)item).ToString()));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                string value;
                if (this.AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            // value is declared outside the loop, but it is returned only right after both of its
            // fields are assigned.
            HartFunctionValue value = HartFunctionValue.Empty;
            String command = "MVAL";

            for (int i = 0; true; i++)
            {
                // Reads with MVAL; the reply carries a transmitter value and unit and a
                // calibration value and unit.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:R:MVAL\0", (char)0x81));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                string[] values;
                // First try: four separate fields. The transmitter number is at index 0 and its
                // unit at 1; the calibration number is at 2 and its unit at 3.
                if (this.AnalyseResult(out values, out errorcode, result, command, 8, 4, 4))
                {
                    double v1, v2;
                    // Both numbers must parse; the unit texts are taken as is, without validation.
                    if (iAnalyzer.ICStringToDouble(values[0], out v1) && iAnalyzer.ICStringToDouble(values[2], out v2))
                    {
                        value.Transmitter = new ValueAndUnit(v1, values[1]);
                        value.Calibration = new ValueAndUnit(v2, values[3]);
                        return new iResponse<HartFunctionValue>(resultlist, value);
                    }
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                else if (errorcode == iErrorCode.Fault2001)
                {
                    // Reached only when the first parse fails with Fault2001. The reply is then
                    // read again as three fields, in case the transmitter unit and the calibration
                    // number arrive joined in the middle field; this call replaces errorcode.
                    if (this.AnalyseResult(out values, out errorcode, result, command, 7, 4, 3))
                    {
                        // The middle field is trimmed and runs of spaces are collapsed to one.
                        // Example: "mA   12.5" becomes "mA 12.5" and splits into ["mA", "12.5"].
                        values[1] = values[1].Trim();
                        while (values[1].Contains("  "))
                            values[1] = values[1].Replace("  ", " ");
                        string[] temp = values[1].Split(new char[] { ' ' });
                        // Fewer than two tokens means the middle field cannot supply both the unit
                        // and the number, so Fault3001 is set.
                        if (temp.Length < 2)
                            errorcode = iErrorCode.Fault3001;
                        else
                        {
                            // Rebuilds the four-field layout: for fields ["4.0", "mA 12.5", "kPa"]
                            // it gives ["4.0", "mA", "12.5", "kPa"], which is then parsed exactly
                            // like the first format.
                            string[] values2 = new string[] { values[0], temp[0], temp[1], values[2] };
                            double v1, v2;
                            if (iAnalyzer.ICStringToDouble(values2[0], out v1) && iAnalyzer.ICStringToDouble(values2[2], out v2))
                            {
                                value.Transmitter = new ValueAndUnit(v1, values2[1]);
                                value.Calibration = new ValueAndUnit(v2, values2[3]);
                                return new iResponse<HartFunctionValue>(resultlist, value);
                            }
                            else
                                errorcode = iErrorCode.Fault3001;
                        }
                    }
                }
                // Any other failure code from the first parse skips the fallback and goes straight
                // to the retry check.
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<HartFunctionValue>(resultlist, errorcode);
        }

        /// <summary>
        /// 设置开关量模块的工作类型。
        /// </summary>
        /// <param name="type">工作类型。</param>
        /// <returns>设置结果。</returns>
        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            String command = "MSWI";

            for (int i = 0; true; i++)
            {
                // The switch work type is sent with MSWI, as the integer value of the
                // SwitchWorkType enum.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:W:MSWI:{1}\0", (char)0x81, ((int)type).ToString()));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                string value;
                if (this.AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        /// <summary>
        /// 获取开关量触发值。
        /// </summary>
        /// <returns>开关量触发值。</returns>
        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            // value lives across attempts; a failed attempt can leave some fields set, but a
            // return happens only after all four fields are assigned in the same attempt.
            SwitchTriggerValue value = SwitchTriggerValue.Empty;
            String command = "RSWI";

            for (int i = 0; true; i++)
            {
                // Reads the switch trigger data with RSWI; the reply is expected to hold four
                // fields.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:R:RSWI\0", (char)0x81));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                string[] value2;
                if (this.AnalyseResult(out value2, out errorcode, result, command, 7, 3, 4))
                {
                    Boolean isParseSucceed = true;
                    double v1;
                    // Fields 0 and 1 must be a number and a recognised pressure unit; the unit is
                    // then parsed with Unit.Parse rather than PressureUnit.Parse.
                    if (iAnalyzer.ICStringToDouble(value2[0], out v1) && PressureUnit.IsUnit(value2[1]))
                    {
                        value.PressureValue = new Pressure(v1, Unit.Parse(value2[1]));
                    }
                    else
                    {
                        errorcode = iErrorCode.Fault3001;
                        isParseSucceed = false;
                    }
                    // Field 2: "0" gives Open and "1" gives Close; anything else sets Fault2003.
                    if (value2[2].Equals("0"))
                        value.SwitchState = OpenCloseState.Open;
                    else if (value2[2].Equals("1"))
                        value.SwitchState = OpenCloseState.Close;
                    else
                    {
                        errorcode = iErrorCode.Fault2003;
                        isParseSucceed = false;
                    }
                    // Field 3: "0" means not triggered and "1" means triggered; anything else also
                    // sets Fault2003.
                    if (value2[3].Equals("0"))
                        value.IsTrigger = false;
                    else if (value2[3].Equals("1"))
                        value.IsTrigger = true;
                    else
                    {
                        errorcode = iErrorCode.Fault2003;
                        isParseSucceed = false;
                    }
                    // Every check runs even after an earlier one failed, so the error code that
                    // remains is the one from the last failing check. Example: a bad number and a
                    // bad trigger flag leave Fault2003, not Fault3001.
                    if (isParseSucceed)
                        return new iResponse<SwitchTriggerValue>(resultlist, value);
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<SwitchTriggerValue>(resultlist, errorcode);
        }

        /// <summary>
        /// 解锁开关量触发状态。
        /// </summary>
        /// <returns>解锁结果。</returns>
        public iResponse UnlockSwitchTriggerState()
        {
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();
            String command = "MSTIO";

            for (int i = 0; true; i++)
            {
                // MSTIO carries no argument; success depends only on the reply containing "OK".
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:W:MSTIO\0", (char)0x81));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                string value;
                if (this.AnalyseResult(out value, out errorcode, result, command, 4, 3))
                    if (value.Contains("OK"))
                        return new iResponse(resultlist);
                    else
                        errorcode = iErrorCode.Fault3002;
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultlist, errorcode);
        }

        #endregion

        #region ConST Base Device 成员

        /// <summary>
        /// 重写：判断设备是否在线。
        /// </summary>
        /// <returns>设备是否在线。</returns>
        public override bool IsExist()
        {
            // The device counts as present only when the OVER read succeeds and the version text
            // contains "711"; a failed read or another model both give false.
            iResponse<String> version = this.GetVersion();
            if (version.IsCorrect)
            {
                if (isConST711(version.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 重写：获取设备型号。
        /// </summary>
        /// <returns>设备型号字符串。</returns>
        public override string GetName()
        {
            // On success the type text also replaces Name, which ConstructDefaultInfo had set to
            // "ConST711". On failure Name is left unchanged and an empty string is returned.
            iResponse<String> name = this.GetDevType();
            if (name.IsCorrect)
            {
                this.Name = name.Result;
                return name.Result;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Reads the code through GetCode, which calls GetSerialNumber; on success the value is
        /// also stored in SN, and on failure an empty string is returned.
        /// </summary>
        public override string GetSN()
        {
            iResponse<String> sn = this.GetCode();
            if (sn.IsCorrect)
            {
                this.SN = sn.Result;
                return sn.Result;
            }
            else
                return String.Empty;
        }

        #endregion

        /// <summary>
        /// Case-insensitive substring test: both "st711-a" and "ConST711" match because "711"
        /// appears after ToUpper, while "ST710" does not.
        /// </summary>
        private Boolean isConST711(String versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("711"))
                return true;
            else
                return false;
        }

        #region Standard device

        /// <summary>
        /// Same OTYPE request as GetDevType, but sent as a hand-built frame through iBinaryCommand.
        /// </summary>
        public iResponse<string> GetStandardDeviceType()
        {
            String command = "OTYPE";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                // Builds the frame 0x81, then ":R:", then the command, then NUL, so the command
                // text is shared with the AnalyseResult check below.
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:R:{1}\0", (char)0x81, command));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                if (this.AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                {
                    return new iResponse<string>(resultlist, resultString);
                }
                else if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<String>(resultlist, errorcode, resultString);
        }

        /// <summary>
        /// OCODE counterpart of GetSerialNumber, sent as a raw frame in the same way as
        /// GetStandardDeviceType.
        /// </summary>
        public iResponse<string> GetStandardDeviceNumber()
        {
            String command = "OCODE";
            List<iResult> resultlist = new List<iResult>();
            String resultString = String.Empty;
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:R:{1}\0", (char)0x81, command));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                if (this.AnalyseResult(out resultString, out errorcode, result, command, 4, 3))
                {
                    return new iResponse<string>(resultlist, resultString);
                }
                else if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // On failure it returns the last resultString from AnalyseResult together with the
            // last error code.
            return new iResponse<String>(resultlist, errorcode, resultString);
        }

        /// <summary>
        /// Same frame, three-field parse and error handling as GetPressureRange: lower bound, upper
        /// bound and unit, with Fault3001 when any of them fails to parse.
        /// </summary>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            String command = "ORAN";
            List<iResult> resultlist = new List<iResult>();
            iErrorCode errorcode = new iErrorCode();

            for (int i = 0; true; i++)
            {
                byte[] send = Encoding.GetEncoding("iso-8859-1").GetBytes(String.Format("{0}:R:ORAN\0", (char)0x81));
                iResult result = this.Execute(new iBinaryCommand(send)); resultlist.Add(result);
                string[] value = new string[] { };
                // Expects the three fields lower bound, upper bound and unit, as in
                // GetPressureRange.
                if (this.AnalyseResult(out value, out errorcode, result, command, 6, 3, 3))
                {
                    Boolean isParseSucceed = true;
                    Double v1 = double.NaN; if (!iAnalyzer.ICStringToDouble(value[0], out v1)) isParseSucceed = false;
                    Double v2 = double.NaN; if (!iAnalyzer.ICStringToDouble(value[1], out v2)) isParseSucceed = false;
                    if (!PressureUnit.IsUnit(value[2]))
                        isParseSucceed = false;
                    if (isParseSucceed)
                        return new iResponse<PressureRange>(resultlist, new PressureRange(v1, v2, PressureUnit.Parse(value[2])));
                    else
                        errorcode = iErrorCode.Fault3001;
                }
                if (i >= RetryCount)
                    break;
                else
                    System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Returns no range after the last failed attempt, only the exchanges and the last
            // error code.
            return new iResponse<PressureRange>(resultlist, errorcode);
        }
        #endregion
    }
}
