/*
 * Drives a pressure controller through the command protocol of ConSTBaseDevice: each public
 * operation sends one named command, checks the reply with AnalyseResult and turns the returned
 * fields into domain values such as Pressure, PressureRange, Voltage or state enums. Most
 * operations share one loop that appends every exchange to a history list, returns on the first
 * usable reply, and otherwise sleeps RetryTimeSpan and tries again until the counter passes
 * RetryCount, so callers get the outcome together with every attempt. Some commands go through
 * Execute with a read or write mark; others are built here as ISO-8859-1 byte frames made of a
 * leading character, the mark, the command name and a closing '\0'. Several getters send the same
 * OCONT:3 request and read different parts of its reply, while GetPressureControllerData_AllData
 * decodes the whole reply in one exchange. The state this class keeps itself is the Name and SN it
 * writes back and a pressure range cached on first use.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO.Ports;
using System.Text;
using System.Threading;

using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Device.RenlaZo.Data;
using Selbera.Comm.Devices.RenlaZo.Data;
using HartFunctionValue = Selbera.Comm.Data.ValsaRel.HartFunctionValue;
using SwitchTriggerValue = Selbera.Comm.Data.ValsaRel.SwitchTriggerValue;
using UnitIDConverter = Selbera.Comm.Data.ValsaRel.UnitIDConverter;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.RenlaZo
{
    /// <summary>
    /// 压力控制器、气压压力控制器、面板气压压力控制器
    /// </summary>
    public class ConST1090 :
        ConSTBaseDevice,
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
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">是否面向连接</param>
        public ConST1090(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor runs ConstructDefaultInfo after the base constructor, so the name,
            // the one-character address flag and the ISO-8859-1 encoding are applied on top of
            // whatever connection the base class has just set up.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口</param>
        public ConST1090(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="serialPortName">串行通道名</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">奇偶校验</param>
        public ConST1090(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="serialPortName">串行通道名</param>
        public ConST1090(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 38400, 8, StopBits.One, Parity.None))
        {
            // Hands 38400 baud, 8 data bits, one stop bit and no parity to the base, while
            // ConstructDefaultInfo afterwards registers 4800 baud with two stop bits through
            // SetDefaultDeviceCommSettings; both calls happen for this overload.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="settings">通信设置集合</param>
        public ConST1090(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="commInstance">通信实例</param>
        public ConST1090(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Shared by all constructors. It registers the default serial settings (4800 baud, 8 data
        /// bits, two stop bits, no parity), sets Name to the model string that GetName may later
        /// overwrite, and switches the client to ISO-8859-1.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.Two, Parity.None));
            Name = "ConST1090";
            IsOneCharAddress = true;
            // ISO-8859-1 maps each character 0 to 255 onto a single byte of the same value, which
            // the hand-built frames below depend on when they put (char)129 or (char)255 in front
            // of the command.
            CommInstance.Settings.Encoding = Encoding.GetEncoding("iso-8859-1");
            // The encoding is changed on the Settings object, and the changed object is then
            // handed back to the client through SetCommSettings.
            CommInstance.SetCommSettings(CommInstance.Settings);
        }

        #region - IVersionReadable 成员 -

        /// <summary>
        /// 获取版本标识
        /// </summary>
        /// <returns>IResponse<Comm.Data.Common.iVersion></returns>
        public iResponse<iVersion> GetiVersion()
        {
            // Reads the version through the OVER command and accepts it only when the parsed
            // prefix names the 1090 model.
            string dataName = "OVER";
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            // Retry loop used throughout the class: i counts attempts from zero and the exit test
            // comes after each attempt, so at least one request is always sent.
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Read, dataName);
                history.Add(result);
                // The arguments 4 and 3 are passed unchanged to the base parser; the same pair
                // appears in every single-value read and OK-checked write below.
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    iVersion contentiVersion = iAnalyzer.SELVENOVersionToiVersion(content);
                    // A well-formed reply from another model ends the loop at once with Fault3001,
                    // and the parsed version still goes back to the caller so it can see what
                    // answered; there is no retry for a model mismatch.
                    if (isConST1090(contentiVersion.Prefix))
                        return new iResponse<iVersion>(history, contentiVersion);
                    else
                        return new iResponse<iVersion>(history, iErrorCode.Fault3001, contentiVersion);
                }
                // With RetryCount = 2 the attempts run for i = 0, 1, 2 and 3, that is four
                // requests with three sleeps between them; with RetryCount = -1 the test 0 > -1 is
                // true after the first request and only one is sent.
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Error holds whatever the last attempt produced, because each AnalyseResult call
            // overwrites it; the version returned on failure is iVersion.Empty.
            return new iResponse<iVersion>(history, error, iVersion.Empty);
        }

        #endregion

        #region - IVersionStringReadable 成员 -

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // Same OVER request as GetiVersion but returns the raw text with no model check;
            // IsExist relies on this string form.
            string dataName = "OVER";
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Read, dataName);
                history.Add(result);
                //Analyse
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                    return new iResponse<string>(history, content);
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(history, error, content);
        }

        #endregion

        #region - IDevTypeModifiable 成员 -

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns>IResponse<string></returns>
        public iResponse<string> GetDevType()
        {
            // Reads the device type string via OTYPE using the read mark; GetName stores the
            // result as Name.
            string dataName = "OTYPE";
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Read, dataName);
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                    return new iResponse<string>(history, content);
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(history, error, content);
        }

        /// <summary>
        /// 【固定类型，无法写入新设备类型】设置设备类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [Obsolete("ConST1090不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            // Marked obsolete with error set to true, so calling it on a ConST1090 reference does
            // not compile; a call through the interface still reaches this body, which sends
            // nothing and returns a response with no error set here.
            return new iResponse();
        }

        #endregion

        #region - ISerialNumberModifiable 成员 -

        /// <summary>
        /// 获取设备编号
        /// </summary>
        /// <returns>IResponse<string></returns>
        public iResponse<string> GetSerialNumber()
        {
            // Reads the serial number via OCODE; GetCode and GetSN both end up here.
            string dataName = "OCODE";
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Read, dataName);
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                    return new iResponse<string>(history, content);
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(history, error, content);
        }

        /// <summary>
        /// 【无法设置】设置设备编号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [Obsolete("ConST1090不可设置设备编号", true)]
        public iResponse SetSerialNumber(string code)
        {
            // Same arrangement as SetDevType: a compile error on direct calls, and no device
            // traffic when reached through the interface.
            return new iResponse();
        }


        #endregion

        #region - IResettable 成员 -

        /// <summary>
        /// 设备复位初始化
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        {
            // Sends the CPINIT write command to reinitialise the controller.
            string dataName = "CPINIT";
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                // Each result is appended to history before analysis, so failed attempts remain
                // visible to the caller.
                iResult result = Execute(RWMark.Write, dataName);
                history.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    // A parsable reply counts as success only if its text contains "OK"; anything
                    // else becomes Fault3002 and the loop retries, and the next AnalyseResult call
                    // replaces that code.
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        #endregion

        #region - IPressureMeasurementReadable 成员 -

        /// <summary>
        /// 获取压力
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            // Reads the measured pressure through MPV; the reply must yield a number and a
            // pressure unit.
            string dataName = "MPV";

            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Read, dataName);
                history.Add(result);
                string[] content = new string[] { };
                // The trailing 2 matches the two fields read next, value at index 0 and unit at
                // index 1.
                if (AnalyseResult(out content, out error, result, dataName, 5, 3, 2))
                {
                    double cnt = double.NaN;
                    // Both the number and the unit must parse; either failure sets Fault3001 and
                    // the request is repeated, so a reply such as "abc" plus "kPa" never returns a
                    // value.
                    if (iAnalyzer.ICStringToDouble(content[0], out cnt))
                    {
                        if (PressureUnit.IsUnit(content[1]))
                            return new iResponse<Pressure>(history, new Pressure(cnt, PressureUnit.Parse(content[1])));
                        else
                            error = iErrorCode.Fault3001;
                    }
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // On failure no Pressure is supplied, so the response's Result is whatever iResponse
            // gives by default; StepAddPressure and StepLessPressure read that Result without
            // checking.
            return new iResponse<Pressure>(history, error);
        }

        #endregion

        #region - IPressureRangeReadable 成员 -

        /// <summary>
        /// 返回仪器压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // Reads the range through ORAN as a hand-built frame that starts with (char)255
            // instead of the (char)129 used by the other frames in this class.
            string dataName = "ORAN";

            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                // For ORAN the frame is byte 0xFF, the ASCII text ":R:ORAN" and a trailing 0x00
                // byte, nine bytes in all.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", (char)255, dataName));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                string[] content = new string[] { };
                // The trailing 3 matches the fields read below: minimum at 0, maximum at 1, unit
                // at 2.
                if (AnalyseResult(out content, out error, result, dataName, 6, 3, 3))
                {
                    bool isCorrect = true;
                    double min = double.NaN;
                    double max = double.NaN;
                    // The short-circuit means max is only parsed when min succeeded; any one
                    // failure among min, max or unit rejects the whole reply with Fault3001.
                    if (!iAnalyzer.ICStringToDouble(content[0], out min) || !iAnalyzer.ICStringToDouble(content[1], out max))
                        isCorrect = false;
                    if (!PressureUnit.IsUnit(content[2]))
                        isCorrect = false;
                    if (isCorrect)
                        return new iResponse<PressureRange>(history, new PressureRange(min, max, PressureUnit.Parse(content[2])));
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // A failed read returns no range; the PressureRange property then keeps whatever
            // Result this response carries.
            return new iResponse<PressureRange>(history, error);
        }

        /// <summary>
        /// Gets the pressure controlable range.
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            // Same ORAN read and parsing as GetPressureRange, but sent through Execute with the
            // read mark rather than the (char)255 frame.
            string dataName = "ORAN";

            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Read, dataName);
                history.Add(result);
                string[] content = new string[] { };
                if (AnalyseResult(out content, out error, result, dataName, 6, 3, 3))
                {
                    bool isCorrect = true;
                    double min = double.NaN;
                    double max = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(content[0], out min) || !iAnalyzer.ICStringToDouble(content[1], out max))
                        isCorrect = false;
                    if (!PressureUnit.IsUnit(content[2]))
                        isCorrect = false;
                    if (isCorrect)
                        return new iResponse<PressureRange>(history, new PressureRange(min, max, PressureUnit.Parse(content[2])));
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(history, error);
        }
        /// <summary>
        /// 该成员用以表示当前仪器的控压范围，以便使用时避免操作越界。
        /// </summary>
        private PressureRange _PressureRange;
        /// <summary>
        /// 该成员用以表示当前仪器的控压范围，以便使用时避免操作越界。
        /// </summary>
        public PressureRange PressureRange
        {
            get
            {
                // Lazy cache: the first access with an empty range asks the device via
                // GetPressureRange. A non-empty range is kept for the object's lifetime and never
                // re-read, so a unit change on the device is not reflected; if the read leaves it
                // empty, the next access asks again.
                if (PressureRange.IsEmpty(_PressureRange))
                {
                    _PressureRange = GetPressureRange().Result;
                }
                return _PressureRange;
            }
        }

        #endregion

        #region - IPressureUnitModifiable 成员 -

        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            // The unit is taken from the OCONT:3 reply, sent with the write mark, not from a
            // separate unit command.
            string dataName = "OCONT";

            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName + ":3");
                history.Add(result);
                // The arguments 15 and 4 pick the unit out of the larger OCONT reply; other
                // getters parse the same reply with different arguments.
                if (AnalyseResult(out content, out error, result, dataName, 15, 4))
                {
                    if (PressureUnit.IsUnit(content))
                    {
                        return new iResponse<Unit>(history, PressureUnit.Parse(content));
                    }
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // On failure the result is PressureUnit.unknown rather than a default value, so
            // callers can compare against it.
            return new iResponse<Unit>(history, error, PressureUnit.unknown);
        }

        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            // Changes the display unit with an OUNIT frame; nothing is cached here, so a
            // PressureRange read before this call keeps its old unit.
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();

            string unitString = string.Empty;
            // Units missing from UnitIDConverter.UnitStringDictionary return Fault4000
            // immediately, with an empty history and no device traffic.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                unitString = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(history, iErrorCode.Fault4000);
            for (int i = 0; ; i++)
            {
                // The unit text from the dictionary is inserted after ":W:OUNIT:", and the frame
                // ends with a '\0' byte like the other built frames.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:OUNIT:{1}\0", (char)129, unitString));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                // The reply is analysed under the name "OUNIT", the same name used in the frame.
                if (AnalyseResult(out content, out error, result, "OUNIT", 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        #endregion

        #region - IPressureZeroable 成员 -

        /// <summary>
        /// 压力气体大气调零
        /// </summary>
        /// <returns></returns>
        public iResponse PressureZero()
        {
            // Zeroes the pressure reading with an OZERO write frame that carries no value; success
            // again requires "OK" in the reply.
            string dataName = "OZERO";

            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}\0", (char)129, dataName));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        #endregion

        #region - IPressureSetValueModifiable 成员 -

        /// <summary>
        /// 获取目标压力值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            // Reads the target set point from the OCONT:3 reply rather than from a separate
            // command.
            string dataName = "OCONT";

            List<iResult> history = new List<iResult>();
            string[] content = new string[] { };
            iErrorCode error = new iErrorCode();
            Pressure pressure = new Pressure();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName + ":3");
                history.Add(result);
                // The arguments 15, 7 and 2 select two fields of the OCONT reply, read below as
                // value and unit.
                if (AnalyseResult(out content, out error, result, dataName, 15, 7, 2))
                {
                    double cnt = double.NaN;
                    if (iAnalyzer.ICStringToDouble(content[0], out cnt))
                    {
                        if (PressureUnit.IsUnit(content[1]))
                        {                            
                            pressure = new Pressure(cnt, PressureUnit.Parse(content[1]));
                            return new iResponse<Pressure>(history, pressure);
                        }
                        else
                            error = iErrorCode.Fault3001;
                    }
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Returns the still default-constructed Pressure on failure, because pressure is only
            // assigned immediately before the success return.
            return new iResponse<Pressure>(history, error, pressure);
        }

        /// <summary>
        /// 设置目标压力值
        /// </summary>
        /// <returns></returns>
        public iResponse SetTargetPressure(Pressure p)
        {
            // Writes the set point as CSV:value:unit; the value is sent as given, with no
            // comparison to the cached PressureRange.
            string dataName = "CSV";

            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();

            string unitString = string.Empty;
            // Same dictionary gate as SetPressureUnit: an unknown unit fails with Fault4000 before
            // anything is sent.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(p.Unit))
                unitString = UnitIDConverter.UnitStringDictionary[p.Unit];
            else
                return new iResponse(history, iErrorCode.Fault4000);

            for (int i = 0; ; i++)
            {
                // For 150 in a unit mapped to "kPa", the data sent is "CSV:" +
                // DoubleToICString(150) + ":kPa", which lets the device receive the unit along
                // with the number.
                iResult result = Execute(RWMark.Write, dataName + ":" + DataConverter.DoubleToICString(p.Value) + ":" + unitString);
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        #endregion

        #region - IPressureStableStateReadable 成员 -

        /// <summary>
        /// 获取压力稳定状态
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            // Reads the stability flag from the OCONT:3 reply.
            string dataName = "OCONT";

            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName + ":3");
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 15, 10))
                {
                    // Only the exact strings "0" and "1" are accepted; any other text, including "
                    // 1" with a space, is treated as a malformed reply and retried.
                    switch (content)
                    {
                        case "0":
                            return new iResponse<PressureStableState>(history, PressureStableState.Unstable);
                        case "1":
                            return new iResponse<PressureStableState>(history, PressureStableState.Stable);
                        default:
                            error = iErrorCode.Fault3001;
                            break;
                    }
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // After the retries run out the state is UnKnown, never a guess of Stable or Unstable.
            return new iResponse<PressureStableState>(history, error, PressureStableState.UnKnown);
        }
        /// <summary>
        /// 是否压力稳定
        /// </summary>
        /// <returns></returns>
        public iResponse IsPressureStable()
        {
            // Turns the three-valued state into pass or fail: Stable passes, Unstable gives
            // Fault3003, and a failed read passes its own error through.
            iResponse<PressureStableState> content = GetPressureStableState();
            // The inner response's Content is passed on in every branch, so the exchanges made by
            // GetPressureStableState stay attached.
            if (content.IsCorrect)
                if (content.Result == PressureStableState.Stable)
                    return new iResponse(content.Content);
                else//Fault3003
                    return new iResponse(content.Content, iErrorCode.Fault3003);
            else
                return new iResponse(content.Content, content.ErrorCode);
        }

        #endregion

        #region - IPressureControlModeModifiable 成员 -

        /// <summary>
        /// 获取压力控制模式
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            // Reads the control mode from the OCONT:3 reply; "0" maps to Measure and "1" to
            // Control, in line with the codes written by SetPressureControlMode.
            string dataName = "OCONT";

            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName + ":3");
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 15, 11))
                {
                    switch (content)
                    {
                        case "0":
                            return new iResponse<PressureControlMode>(history, PressureControlMode.Measure);
                        case "1":
                            return new iResponse<PressureControlMode>(history, PressureControlMode.Control);
                        default:
                            error = iErrorCode.Fault3001;
                            break;
                    }
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureControlMode>(history, error, PressureControlMode.UnKnown);
        }

        /// <summary>
        /// 设置压力控制模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            //0. 测量模式，无控压功能；
            //1. 阀门模式，控压功能。
            string dataName = "CSTDY";

            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                // The enum's integer value is sent as is, so PressureControlMode.Measure and
                // Control must keep the numbers 0 and 1 given in the comment above.
                iResult result = Execute(RWMark.Write, dataName + ":" + ((int)mode).ToString());
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        /// <summary>
        /// 改变为压力控制
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureControl()
        {
            // Both wrappers only fix the argument; retries and error handling come from
            // SetPressureControlMode.
            return SetPressureControlMode(PressureControlMode.Control);
        }
        /// <summary>
        /// 改变为压力测量
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureMeasure()
        {
            return SetPressureControlMode(PressureControlMode.Measure);
        }

        #endregion

        #region - IMeasureValueReadable_mV 成员 -

        /// <summary>
        /// 获取测量数值
        /// </summary>
        /// <returns>IResponse<Voltage></returns>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            // Reads the electrical measurement from OCONT:3 and returns it in millivolts.
            string dataName = "OCONT";

            List<iResult> history = new List<iResult>();
            string[] content = new string[] { };
            iErrorCode error = new iErrorCode();
            Voltage cnt = new Voltage();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName + ":3");
                history.Add(result);
                // The trailing 12 matches the twelve fields that GetPressureControllerData_AllData
                // reads from the same reply; this method uses only index 2, the value, and index
                // 3, the unit.
                if (AnalyseResult(out content, out error, result, dataName, 15, 3, 12))
                {
                    double cntData = double.NaN;
                    if (iAnalyzer.ICStringToDouble(content[2], out cntData))
                    {
                        // The unit must be a voltage unit; a reply whose electrical channel shows
                        // a unit such as "mA" or "SW" fails with Fault3001 here, while
                        // GetMeasureValue accepts it.
                        if (VoltageUnit.IsUnit(content[3]))
                        {
                            cnt = new Voltage(cntData, VoltageUnit.Parse(content[3]));
                            // The parsed value keeps its reported unit and is then passed through
                            // ToUnit(VoltageUnit.mV) before being returned.
                            return new iResponse<Voltage>(history, cnt.ToUnit(VoltageUnit.mV));
                        }
                        else
                            error = iErrorCode.Fault3001;
                    }
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // cnt is only assigned on the success path, so a failure returns a default-constructed
            // Voltage.
            return new iResponse<Voltage>(history, error, cnt);
        }

        #endregion

        #region - IMeasureValueReadable 成员 -

        /// <summary>
        /// 获取测量数值
        /// </summary>
        /// <returns>IResponse<Comm.Data.Common.ValueAndUnit></returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            // Same fields 2 and 3 of the OCONT:3 reply as GetMeasureValue_mV, but the unit text is
            // kept verbatim and never validated, so any unit string reaches the caller.
            string dataName = "OCONT";

            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName + ":3");
                history.Add(result);
                string[] returns = new string[] { };
                if (AnalyseResult(out returns, out error, result, dataName, 15, 3, 12))
                {
                    double content = double.NaN;
                    // Only the number has to parse; a missing or odd unit still produces a
                    // successful response.
                    if (iAnalyzer.ICStringToDouble(returns[2], out content))
                        return new iResponse<ValueAndUnit>(history, new ValueAndUnit(content, returns[3]));
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<ValueAndUnit>(history, error);
        }

        #endregion

        #region - IMeasureValueReadable_Switch 成员 -

        /// <summary>
        /// 在压力控制器Mode上表示关闭（mA、kPa……）
        /// 在切换表Mode上表示开关状态，分别可显示mSW0开阀、mSW1关阀(SW)
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Switch state is derived from the generic measured value; retries happen inside
            // GetMeasureValue only, not here.
            iResponse<ValueAndUnit> measureValue = GetMeasureValue();
            // The unit must be exactly "SW", compared case-sensitively; then 0 means Close and 1
            // means Open, compared as exact doubles, and any other value such as 0.5 gives
            // Fault3001.
            if (!measureValue.IsCorrect)
                return new iResponse<OpenCloseState>(measureValue.Content, measureValue.ErrorCode);
            else if (measureValue.Result.Unit != "SW")
                return new iResponse<OpenCloseState>(measureValue.Content, iErrorCode.Fault3001);
            else if (measureValue.Result.Value == 0)
                return new iResponse<OpenCloseState>(measureValue.Content, OpenCloseState.Close);
            else if (measureValue.Result.Value == 1)
                return new iResponse<OpenCloseState>(measureValue.Content, OpenCloseState.Open);
            else
                return new iResponse<OpenCloseState>(measureValue.Content, iErrorCode.Fault3001);
        }

        #endregion

        #region - IKeyboardLockable 成员 -

        /// <summary>
        /// 设置压力控制器按键状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string dataName = "OLOCK";
            for (int i = 0; ; i++)
            {
                // OLOCK takes "1" for Close and "0" for every other state; LockKeyboard therefore
                // sends OLOCK with "1" and UnlockKeyboard sends "0".
                iResult result = Execute(RWMark.Write, dataName, new string[] { (state == OpenCloseState.Close) ? "1" : "0" });
                history.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }
        /// <summary>
        /// 压力控制器按键锁定
        /// </summary>
        /// <returns></returns>
        public iResponse LockKeyboard()
        {
            // Locking is expressed as the Close state, mapped to "1" in SetKeyboardState.
            return SetKeyboardState(OpenCloseState.Close);
        }
        /// <summary>
        /// 压力控制器按键解锁
        /// </summary>
        /// <returns></returns>
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        #endregion

        #region - IPressureControllerDataReadable_AllData 成员 -

        /// <summary>
        /// 压力控制器获取所有数据
        /// </summary>
        /// <returns></returns>
        public iResponse<Comm.Data.Common.PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            string dataName = "OCONT";

            List<iResult> history = new List<iResult>();
            string[] content = new string[] { };
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                // The only request here that passes its own iPolicy to Execute instead of the
                // default one; the policy lists '\0' as its single character, the same byte that
                // ends the built frames.
                iResult result = Execute(new iPolicy(1000, 200, 1, new char[] { '\0' }), RWMark.Write, dataName + ":3");
                history.Add(result);
                // Field layout used below: 0 and 1 current pressure, 2 and 3 electrical value and
                // unit, 4 and 5 target pressure, 7 stability, 8 control mode, 11 busy flag; fields
                // 6, 9 and 10 are not read.
                if (AnalyseResult(out content, out error, result, dataName, 15, 3, 12))
                {
                    // isCorrect tracks only the numeric and unit fields; the flag fields below
                    // fall back to UnKnown or busy without failing the reply.
                    bool isCorrect = true;
                    PressureControllerData_AllData data = PressureControllerData_AllData.Empty;
                    double cnt1 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(content[0], out cnt1))
                        isCorrect = false;
                    Unit cntUnit1 = Unit.unknown;
                    if (!PressureUnit.TryParse(content[1], out cntUnit1))
                        isCorrect = false;
                    // The Pressure is built even when parsing failed, but such data is never
                    // returned because isCorrect is already false.
                    data.CurrentPressure = new Pressure(cnt1, cntUnit1);
                    // The electrical unit is copied as raw text with no validation, matching
                    // GetMeasureValue.
                    data.ElectricalUnit = content[3];
                    double cnt2 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(content[2], out cnt2))
                        isCorrect = false;
                    else
                        data.ElectricalValue = cnt2;

                    double cnt3 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(content[4], out cnt3))
                        isCorrect = false;
                    Unit cntUnit2 = Unit.unknown;
                    if (!PressureUnit.TryParse(content[5], out cntUnit2))
                        isCorrect = false;
                    data.TargetPressure = new Pressure(cnt3, cntUnit2);

                    // Stability uses the same "0" and "1" codes as GetPressureStableState, but an
                    // unexpected code gives UnKnown instead of a retry.
                    if (content[7] == "0")
                        data.StableState = PressureStableState.Unstable;
                    else if (content[7] == "1")
                        data.StableState = PressureStableState.Stable;
                    else
                        data.StableState = PressureStableState.UnKnown;

                    // Mode uses the same "0" and "1" codes as GetPressureControlMode, with UnKnown
                    // for anything else.
                    if (content[8] == "0")
                        data.ControlMode = PressureControlMode.Measure;
                    else if (content[8] == "1")
                        data.ControlMode = PressureControlMode.Control;
                    else
                        data.ControlMode = PressureControlMode.UnKnown;

                    // IsError is set to false on every successful decode; no field of the reply
                    // feeds it.
                    data.IsError = false;
                    // Only "0" clears the busy flag; "1" and any unexpected text both mark the
                    // controller busy.
                    if (content[11] == "0")
                        data.IsBusy = false;
                    else if (content[11] == "1")
                        data.IsBusy = true;
                    else
                        data.IsBusy = true;
                    // Any failed numeric or unit parse turns the attempt into Fault3001 and
                    // repeats the request.
                    if (isCorrect)
                        return new iResponse<PressureControllerData_AllData>(history, data);
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureControllerData_AllData>(history, error);
        }

        #endregion

        #region - IStepPressureController 成员 -

        /// <summary>
        /// 设置步进压力值
        /// </summary>
        /// <param name="stepValue">步进压力值</param>
        /// <returns>IResponse</returns>
        public iResponse SetStepValue(double stepValue)
        {
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string dataName = "CPSTEP";
            for (int i = 0; ; i++)
            {
                // The step size is passed as a separate argument to Execute, formatted by
                // DoubleToICString, with no unit attached.
                iResult result = Execute(RWMark.Write, dataName, new string[] { DataConverter.DoubleToICString(stepValue) });
                history.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }
        /// <summary>
        /// 步进当前压力
        /// </summary>
        /// <returns></returns>
        public iResponse StepAddPressure()
        {
            string dataName = string.Empty;
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            // Reads the current pressure first to choose the step command. The read's success is
            // not checked, its retries add to the delay, and its exchanges are not added to this
            // method's history.
            Pressure press = GetPressure().Result;
            // The reading is converted to kPa and compared with 3500: 2000 kPa selects CPADDM1,
            // while 3500 kPa or more selects CPADDM2.
            if (Pressure.ConvertTo(press, PressureUnit.Parse("kpa")).Value < 3500)
            {
                dataName = "CPADDM1";
            }
            else
            {
                dataName = "CPADDM2";
            }
            // The step command chosen above stays fixed for all retries; the pressure is not read
            // again between attempts.
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName);
                history.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Only the failure path passes the last error through
            // InchingErrorCode.ParseBigSmallPiston; a successful step returns before this line.
            error = InchingErrorCode.ParseBigSmallPiston(error);
            return new iResponse(history, error);
        }
        /// <summary>
        /// 步减当前压力
        /// </summary>
        /// <returns></returns>
        public iResponse StepLessPressure()
        {
            string dataName = string.Empty;
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            // Mirror of StepAddPressure: one unchecked pressure read picks CPDECM1 below 3500 kPa
            // and CPDECM2 from 3500 kPa upward.
            Pressure press = GetPressure().Result;
            if (Pressure.ConvertTo(press, PressureUnit.Parse("kpa")).Value < 3500)
            {
                dataName = "CPDECM1";
            }
            else
            {
                dataName = "CPDECM2";
            }
            for (int i = 0; ; i++)
            {
                iResult result = Execute(RWMark.Write, dataName);
                history.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Failure errors are translated the same way as in StepAddPressure.
            error = InchingErrorCode.ParseBigSmallPiston(error);
            return new iResponse(history, error);
        }
        #endregion

        #region - IModelReadable Members -

        /// <summary>
        /// Gets the Code.
        /// </summary>
        /// <returns>IResponse{System.String}.</returns>
        public iResponse<string> GetCode()
        {
            // The code is the serial number, read with the same OCODE request.
            return GetSerialNumber();
        }

        #endregion

        /// <summary>
        /// 设置当前压力值的测量类型（此指令只有要读取的压力值类型支持使用温度校正时有效。）
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>IResponse.</returns>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                // The item is sent by its enum name through ToString, not by its number, so
                // renaming a MeasureItem member changes the text written to MCONE.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MCONE:{1}\0", (char)129, item.ToString()));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                if (AnalyseResult(out content, out error, result, "MCONE", 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }
        /// <summary>
        /// 设置磁通控制器的转换电压状态开关 0 关 1 开
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>IResponse.</returns>
        public iResponse Set24VState(Power24VState state)
        {
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                // Unlike SetMeasureItem, the state goes out as its integer value after ":W:O24V:",
                // so the Power24VState numbers must equal the 0 off and 1 on codes in the summary.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:O24V:{1}\0", (char)129, ((int)state).ToString()));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                if (AnalyseResult(out content, out error, result, "O24V", 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        /// <summary>
        /// Open24s the v.
        /// </summary>
        /// <returns>IResponse.</returns>
        public iResponse Open24V()
        {
            // Open24V and Close24V only fix the Power24VState argument.
            return Set24VState(Power24VState.Open);
        }

        /// <summary>
        /// Close24s the v.
        /// </summary>
        /// <returns>IResponse.</returns>
        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Close);
        }

        /// <summary>
        /// 设置压力控制器HARTSW功能项
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>IResponse.</returns>
        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string dataName = "HARTSW";
            for (int i = 0; ; i++)
            {
                // The HARTSW item is written as its integer value in a (char)129 frame.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:HARTSW:{1}\0", (char)129, ((int)item).ToString()));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                string content = string.Empty;
                // The reply is analysed under "HARTSW", the name written into the frame.
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        /// <summary>
        /// 获取压力控制器Hart功能值
        /// </summary>
        /// <returns>IResponse{HartFunctionValue}.</returns>
        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            // cnt starts as HartFunctionValue.Empty and is filled just before a successful return;
            // a failure returns no value.
            HartFunctionValue cnt = HartFunctionValue.Empty;
            string dataName = "MVAL";
            for (int i = 0; ; i++)
            {
                // MVAL read frame with no argument, ending in '\0'.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:MVAL\0", (char)129));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                string[] content = new string[] { };
                // Normal layout is four fields: transmitter value and unit at 0 and 1, calibration
                // value and unit at 2 and 3.
                if (AnalyseResult(out content, out error, result, dataName, 8, 4, 4))
                {
                    double cnt1 = double.NaN;
                    double cnt3 = double.NaN;
                    // Both numbers must parse; a reply that splits into four fields but carries
                    // non-numbers gets Fault3001 and a retry, not the three-field fallback below.
                    if (iAnalyzer.ICStringToDouble(content[0], out cnt1) && iAnalyzer.ICStringToDouble(content[2], out cnt3))
                    {
                        cnt.Transmitter = new ValueAndUnit(cnt1, content[1]);
                        cnt.Calibration = new ValueAndUnit(cnt3, content[3]);
                        return new iResponse<HartFunctionValue>(history, cnt);
                    }
                    else
                        error = iErrorCode.Fault3001;
                }
                else if (error == iErrorCode.Fault2001)
                {
                    // Fallback runs only when the four-field parse fails with Fault2001. The same
                    // reply is parsed again as three fields, where field 1 holds the transmitter
                    // unit and the calibration value joined by spaces.
                    if (AnalyseResult(out content, out error, result, dataName, 7, 4, 3))
                    {
                        //filte空值
                        content[1] = content[1].Trim();
                        // Runs of spaces are collapsed until none remain, so "mA    4.5" becomes
                        // "mA 4.5" and the split gives exactly two parts.
                        while (content[1].Contains("  "))
                            content[1] = content[1].Replace("  ", " ");
                        // Worked case: fields {"12.0", " mA  4.5 ", "kPa"} become {"12.0", "mA",
                        // "4.5", "kPa"}, giving Transmitter 12.0 mA and Calibration 4.5 kPa.
                        string[] valueandUnit = content[1].Split(new char[] { ' ' });
                        // With fewer than two parts, for example only "mA", the value is missing,
                        // so the attempt fails with Fault3001 and the request is repeated; parts
                        // beyond the second are ignored.
                        if (valueandUnit.Length < 2)
                        {
                            error = iErrorCode.Fault3001;
                        }
                        else
                        {
                            // Rebuilt in the four-field order so that the parsing below matches
                            // the normal branch.
                            string[] newContent = new string[] { content[0], valueandUnit[0], valueandUnit[1], content[2] };
                            double cnt1 = double.NaN;
                            double cnt3 = double.NaN;
                            if (iAnalyzer.ICStringToDouble(newContent[0], out cnt1) && iAnalyzer.ICStringToDouble(newContent[2], out cnt3))
                            {
                                cnt.Transmitter = new ValueAndUnit(cnt1, newContent[1]);
                                cnt.Calibration = new ValueAndUnit(cnt3, newContent[3]);
                                return new iResponse<HartFunctionValue>(history, cnt);
                            }
                            else
                                error = iErrorCode.Fault3001;
                        }
                    }
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<HartFunctionValue>(history, error);
        }
        /// <summary>
        /// 设置切换表测量模式
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>IResponse.</returns>
        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string dataName = "MSWI";
            for (int i = 0; ; i++)
            {
                // MSWI writes the switch work type as its integer value in a (char)129 frame.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MSWI:{1}\0", (char)129, ((int)type).ToString()));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        /// <summary>
        /// Gets the switch trigger value.
        /// </summary>
        /// <returns></returns>
        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            // cnt starts empty and is filled field by field; it is returned only when every check
            // below has passed.
            SwitchTriggerValue cnt = SwitchTriggerValue.Empty;
            string dataName = "RSWI";
            for (int i = 0; ; i++)
            {
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:RSWI\0", (char)129));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                string[] content = new string[] { };
                // Four fields are expected: pressure value at 0, its unit at 1, switch state at 2
                // and trigger flag at 3.
                if (AnalyseResult(out content, out error, result, dataName, 7, 3, 4))
                {
                    bool isCorrect = true;
                    double cnt1 = double.NaN;
                    // Validated with PressureUnit.IsUnit but parsed with Unit.Parse; a failure
                    // here sets Fault3001 yet the remaining checks still run.
                    if (iAnalyzer.ICStringToDouble(content[0], out cnt1) && PressureUnit.IsUnit(content[1]))
                    {
                        cnt.PressureValue = new Pressure(cnt1, Unit.Parse(content[1]));
                    }
                    else
                    {
                        error = iErrorCode.Fault3001;
                        isCorrect = false;
                    }
                    // "0" means Close and "1" means Open; other text gives Fault2003.
                    if (content[2].Equals("0"))
                        cnt.SwitchState = OpenCloseState.Close;
                    else if (content[2].Equals("1"))
                        cnt.SwitchState = OpenCloseState.Open;
                    else
                    {
                        error = iErrorCode.Fault2003;
                        isCorrect = false;
                    }
                    // "0" and "1" map to false and true. Since error is overwritten by each
                    // failing check, a bad pressure together with a bad trigger flag reports
                    // Fault2003, the later of the two.
                    if (content[3].Equals("0"))
                        cnt.IsTrigger = false;
                    else if (content[3].Equals("1"))
                        cnt.IsTrigger = true;
                    else
                    {
                        error = iErrorCode.Fault2003;
                        isCorrect = false;
                    }
                    // When any check failed, the loop just retries, and the error code from the
                    // last failing check stays as the candidate result.
                    if (isCorrect)
                        return new iResponse<SwitchTriggerValue>(history, cnt);
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<SwitchTriggerValue>(history, error);
        }
        /// <summary>
        /// Comm.Dev.ConST.Data.UnlockSwitchTriggerState
        /// </summary>
        /// <returns>IResponse.</returns>
        public iResponse UnlockSwitchTriggerState()
        {
            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string dataName = "MSTIO";
            for (int i = 0; ; i++)
            {
                // Write frame with no value; only an "OK" reply counts as success.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MSTIO\0", (char)129));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(history);
                    else
                        error = iErrorCode.Fault3002;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(history, error);
        }

        #region - IDevice Members -

        /// <summary>
        /// 判断设备是否存在
        /// </summary>
        /// <returns>bool.</returns>
        public override bool IsExist()
        {
            // Existence means a readable version string containing "1090"; a timeout or a reply
            // from another model both give false.
            iResponse<string> content = GetVersion();
            // A failed read is simply false; the error code and history are not exposed to the
            // caller.
            if (content.IsCorrect)
            {
                //如果响应正常就可确定设备存在
                //如果响应正常后设备类型和托盘信息不一致，综合判断为设备不存在
                if (isConST1090(content.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns>设备名称</returns>
        public override string GetName()
        {
            // On success the device-reported type replaces the "ConST1090" name set at
            // construction; on failure Name is left unchanged and an empty string is returned.
            iResponse<string> content = GetDevType();
            if (content.IsCorrect)
            {
                Name = content.Result;
                return content.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns>设备序列号</returns>
        public override string GetSN()
        {
            // Stores the serial number in SN only when the read succeeds; otherwise SN keeps its
            // previous value.
            iResponse<string> sn = GetCode();
            if (sn.IsCorrect)
            {
                SN = sn.Result;
                return sn.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 判定版本对应设备名称
        /// </summary>
        /// <param name="versionPrefix">每台仪表版本前缀</param>
        /// <returns></returns>
        private bool isConST1090(string versionPrefix)
        {
            // Matches anywhere in the string after upper-casing, so "X1090A" and "abc1090" both
            // pass; the argument must not be null, since ToUpper is called on it directly.
            if (versionPrefix.ToUpper().Contains("1090"))
                return true;
            else
                return false;
        }

        #endregion

        #region - IStandardDeviceInfoReadable 成员 -

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceType()
        {
            // Same OTYPE read as GetDevType, but sent as a (char)129 frame instead of through the
            // read mark.
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            string dataName = "OTYPE";
            for (int i = 0; ; i++)
            {
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", (char)129, dataName));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                    return new iResponse<string>(history, content);
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(history, error, content);
        }

        /// <summary>
        /// 获取设备编号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceNumber()
        {
            List<iResult> history = new List<iResult>();
            string content = string.Empty;
            iErrorCode error = new iErrorCode();
            string dataName = "OCODE";
            for (int i = 0; ; i++)
            {
                // Same OCODE read as GetSerialNumber, sent as a (char)129 frame.
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", (char)129, dataName));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                if (AnalyseResult(out content, out error, result, dataName, 4, 3))
                    return new iResponse<string>(history, content);
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(history, error, content);
        }

        /// <summary>
        /// 获取设备规定压力量程，如果返回的范围无法正常使用，则尝试标定范围
        /// </summary>
        /// <returns>压力量程</returns>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            // ORAN read sent as a (char)129 frame, with the same three-field parsing as
            // GetPressureRange.
            string dataName = "ORAN";

            List<iResult> history = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; ; i++)
            {
                byte[] writeBuffer = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", (char)129, dataName));
                iResult result = Execute(new iBinaryCommand(writeBuffer));
                history.Add(result);
                string[] content = new string[] { };
                if (AnalyseResult(out content, out error, result, dataName, 6, 3, 3))
                {
                    bool isCorrect = true;
                    double min = double.NaN;
                    double max = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(content[0], out min) || !iAnalyzer.ICStringToDouble(content[1], out max))
                        isCorrect = false;
                    if (!PressureUnit.IsUnit(content[2]))
                        isCorrect = false;
                    // No other source is tried: an unparsable reply only leads to Fault3001 and
                    // another ORAN request.
                    if (isCorrect)
                    {
                        return new iResponse<PressureRange>(history, new PressureRange(min, max, PressureUnit.Parse(content[2])));
                    }
                    else
                        error = iErrorCode.Fault3001;
                }
                if (i > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(history, error);
        }
        #endregion

    }
}
