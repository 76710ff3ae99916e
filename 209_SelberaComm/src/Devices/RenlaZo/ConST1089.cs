/*
 * Drives a pressure controller over a text command protocol, covering version, type and serial
 * number, pressure, range, unit and set point, stable state and control mode, electrical readings,
 * keyboard lock, step control, 24V power, HART values and switch functions. Each operation builds
 * a command in one of two ways: through Execute with a read, write or execute mark and a mark
 * string, or as raw ISO-8859-1 bytes ending in a null character. The reply then goes to
 * AnalyseResult with the expected mark and field counts. A failed or unparseable reply is retried
 * after RetryTimeSpan until an attempt counter passes RetryCount, and every attempt's iResult is
 * collected into the returned response. Several getters send the same OCONT:3 status request and
 * each keeps different fields of it, while writes count as done only when the reply text contains
 * OK. All constructors finish in ConstructDefaultInfo, which sets default serial settings and the
 * ISO-8859-1 encoding on the shared comm instance.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.IO.Ports;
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
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;

namespace Selbera.Comm.Devices.RenlaZo
{
    /// <summary>
    /// 1088与1089型回控装置的实现。
    /// </summary>
    public class ConST1089 : ConSTBaseDevice,
        IVersionReadable,IVersionStringReadable,IDevTypeModifiable,ISerialNumberModifiable,
        IResettable,        
        IPressureMeasurementReadable,IPressureRangeReadable,IPressureUnitModifiable,IPressureZeroable,
        IPressureSetValueModifiable,IPressureStableStateReadable,IPressureControlModeModifiable,
        IMeasureValueReadable_mV,IKeyboardLockable,IPressureControllerDataReadable_AllData,
        IMeasureValueReadable,I24VStateChangable, IMeasureValueReadable_Switch, IStepPressureController
    {
        #region 构造函数

        /// <summary>
        /// 构造函数，默认为流模式下，TCP/IP连接
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">连接模式</param>
        public ConST1089(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends with ConstructDefaultInfo, so the name, the one-character
            // address flag and the encoding are set the same way whichever transport the base
            // class built.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，默认连接模式为面向连接
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口</param>
        public ConST1089(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { 
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，串口
        /// </summary>
        /// <param name="serialPortName">串口号</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public ConST1089(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，串口，不需要串口参数
        /// </summary>
        /// <param name="serialPortName"></param>
        public ConST1089(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 38400, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            // These settings reach the base before ConstructDefaultInfo runs; that method then
            // registers its own defaults through SetDefaultDeviceCommSettings and reapplies
            // CommInstance.Settings.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，通信设置的构造参数
        /// </summary>
        public ConST1089(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，设备
        /// </summary>
        /// <param name="commInstance"></param>
        public ConST1089(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        //构造默认信息
        private void ConstructDefaultInfo()
        {
            // Registers 4800 baud, 8 data bits, two stop bits and no parity as this device's
            // default serial settings; the three leading flags are passed through as given.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true,
                4800, 8, StopBits.Two, Parity.None));
            this.Name = "ConST1089";
            // Set here, before any request, because every later command is sent through the same
            // comm instance and settings configured by this method.
            this.IsOneCharAddress = true;
            // ISO-8859-1 maps each char from 0 to 255 to exactly one byte, so the single-character
            // lead bytes and the trailing null used in the binary frames below encode unchanged.
            CommInstance.Settings.Encoding = Encoding.GetEncoding("iso-8859-1");
            // The modified Settings object is handed back through SetCommSettings so the comm
            // instance applies the new encoding.
            CommInstance.SetCommSettings(CommInstance.Settings);
        }
        #endregion

        #region 基础

        /// <summary>
        /// 获取版本信息
        /// 示例：A:R:OVER:\r  ->  A:,OVER,,RenlaZo V080819.v01.04,\r  ->  AEM RenlaZo V080926.v01.03
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion()
        {
            string markstr = "OVER";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            // Attempt counter shared by the retry pattern used throughout: it grows after each
            // failed attempt and the loop stops once it exceeds RetryCount, so RetryCount 2 gives
            // at most 3 requests with 2 sleeps between them.
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Read, markstr);
                // Every attempt's result is kept, failed or not, so the returned response carries
                // the whole exchange.
                results.Add(ir);
                // On success AnalyseResult yields the reply field as text; on failure it sets
                // errorCode, which is what the method reports if no attempt succeeds.
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    // The raw version text is parsed into an iVersion; its Prefix decides whether
                    // the device is accepted.
                    iVersion iv = iAnalyzer.SELVENOVersionToiVersion(returnStr);
                    // A well-formed reply whose prefix lacks 1089 is not retried: it returns at
                    // once with Fault3001 but still carries the parsed version, so the caller can
                    // see what answered.
                    if (isConST1089(iv.Prefix))
                        return new iResponse<iVersion>(results, iv);
                    else
                        return new iResponse<iVersion>(results, iErrorCode.Fault3001, iv);
                }
                m++;
                if (m > RetryCount)
                    break;
                // The sleep only happens between attempts; after the last failure the loop breaks
                // before sleeping.
                Thread.Sleep(RetryTimeSpan);
            }
            // Every attempt failed: the last errorCode from AnalyseResult is returned together
            // with iVersion.Empty.
            return new iResponse<iVersion>(results, errorCode, iVersion.Empty);
        }

        /// <summary>
        /// 获取版本信息
        /// 示例：A:R:OVER:\r  ->  A:,OVER,,RenlaZo V080819.v01.04,\r  ->  AEM RenlaZo V080926.v01.03
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // Same OVER request and retry scheme as GetiVersion, but the raw reply text is
            // returned and the device model is not checked here; IsExist applies that check
            // itself.
            string markstr = "OVER";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Read, markstr);
                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                    return new iResponse<string>(results, returnStr);
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // On failure returnStr holds whatever the last AnalyseResult call wrote into it, so
            // the text may be empty or partial.
            return new iResponse<string>(results, errorCode, returnStr);
        }

        /// <summary>
        /// 读取设备类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // Reads OTYPE as plain text; GetName calls this and copies a successful result into
            // Name.
            string markstr = "OTYPE";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Read, markstr);
                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                    return new iResponse<string>(results, returnStr);
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, errorCode, returnStr);
        }
        /// <summary>
        /// 设置设备类型（1089不能更改设备类型）
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [Obsolete("ConST1089不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            // Obsolete with error set to true turns any compiled call into a build error, so this
            // empty response is not reached through normal calls.
            return new iResponse();
        }
        /// <summary>
        /// 读取设备编号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            // Reads OCODE as plain text; GetCode, and through it GetSN, both end up here.
            string markstr = "OCODE";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Read, markstr);
                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                    return new iResponse<string>(results, returnStr);
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, errorCode, returnStr);
        }
        /// <summary>
        /// 设置设备编号（1089不能更改设备编号）
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [Obsolete("ConST1089不可设置设备编号", true)]
        public iResponse SetSerialNumber(string code)
        {
            // As with SetDevType, the Obsolete error flag blocks compiled callers, leaving this
            // body as an empty response.
            return new iResponse();
        }
        /// <summary>
        /// 执行复位
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        { 
            // CPINIT goes out with the Execute mark rather than Read, and a reply counts only if
            // its text contains OK.
            string markstr = "CPINIT";
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr);
                results.Add(ir);
                string returnStr = string.Empty;
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    // A reply that parses but lacks OK is treated as a failed attempt with
                    // Fault3002 and is retried just like a communication failure.
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);                    
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        #endregion

        #region 压力测量及控制

        /// <summary>
        /// 获取压力值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            // The MPV reply is split into two fields, a number and then unit text.
            string markstr = "MPV";
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Read, markstr);
                results.Add(ir);
                string[] returnStrs = new string[] { };
                // The three-number overload returns a string array; its last argument, 2, matches
                // the two elements indexed below.
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 5, 3, 2))
                {
                    double value = Double.NaN;
                    // Both the number and the unit must parse. Either failure sets Fault3001 and
                    // the request is sent again rather than returning a half-built Pressure.
                    if (iAnalyzer.ICStringToDouble(returnStrs[0], out value))
                    {
                        if (PressureUnit.IsUnit(returnStrs[1]))
                            return new iResponse<Pressure>(results, new Pressure(value, PressureUnit.Parse(returnStrs[1])));
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, errorCode);
        }

        /// <summary>
        /// 获取压力量程
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // Sends ORAN as a hand-built byte frame. GetPressureControlRange sends ORAN through
            // Execute with the Read mark instead, and both parse the reply the same way.
            string markstr = "ORAN";
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                // The frame is a single lead character, the text :R:ORAN and a null terminator,
                // rebuilt and encoded on every attempt.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN{1}", (char)0xFF, (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));
                results.Add(ir);
                string[] returnStrs = new string[] { };
                // Three fields are expected: minimum, maximum and unit, read as indices 0, 1 and
                // 2.
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 6, 3, 3))
                {
                    bool isContinue = true;

                    double min = Double.NaN;
                    double max = Double.NaN;
                    
                    // The || short-circuits, so max is not parsed when min fails. isContinue
                    // gathers every check so that one Fault3001 covers all of them.
                    if (!iAnalyzer.ICStringToDouble(returnStrs[0], out min) || !iAnalyzer.ICStringToDouble(returnStrs[1], out max))
                        isContinue = false;

                    if (!PressureUnit.IsUnit(returnStrs[2]))
                        isContinue = false;

                    // Example: fields 0, 100 and a recognised unit give PressureRange(0, 100,
                    // unit), while a non-numeric maximum leads to Fault3001 and another attempt.
                    if (isContinue)
                        return new iResponse<PressureRange>(results, new PressureRange(min, max, PressureUnit.Parse(returnStrs[2])));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(results, errorCode);
        }

        /// <summary>
        /// 获得压力控制量程
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            // Same ORAN mark and three-field parse as GetPressureRange, but the request goes
            // through Execute with the Read mark instead of a raw frame.
            string markstr = "ORAN";
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Read, markstr);
                results.Add(ir);
                string[] returnStrs = new string[] { };
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 6, 3, 3))
                {
                    bool isContinue = true;

                    double min = Double.NaN;
                    double max = Double.NaN;

                    if (!iAnalyzer.ICStringToDouble(returnStrs[0], out min) || !iAnalyzer.ICStringToDouble(returnStrs[1], out max))
                        isContinue = false;

                    if (!PressureUnit.IsUnit(returnStrs[2]))
                        isContinue = false;

                    if (isContinue)
                        return new iResponse<PressureRange>(results, new PressureRange(min, max, PressureUnit.Parse(returnStrs[2])));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(results, errorCode);
        }

        /// <summary>
        /// 读取压力的单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            // Reads the unit from the shared OCONT:3 status request and keeps only one field of
            // that reply.
            string markstr = "OCONT";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr + ":3");
                results.Add(ir);
                // The arguments 14, 4 line up with the current-pressure unit that
                // GetPressureControllerData_AllData reads as returnStrs[1], since that parse
                // starts at 3 and 3 + 1 = 4.
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 14, 4))
                {
                    if (PressureUnit.IsUnit(returnStr))
                    {
                        return new iResponse<Unit>(results, PressureUnit.Parse(returnStr));
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // After the final failure the unit is reported as PressureUnit.unknown rather than
            // left unset.
            return new iResponse<Unit>(results, errorCode, PressureUnit.unknown);
        }
        /// <summary>
        /// 设置压力的单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            string typestr = string.Empty;
            // A unit with no entry in UnitIDConverter.UnitStringDictionary is rejected with
            // Fault4000 before anything is sent, so the returned result list is empty.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                typestr = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(results, iErrorCode.Fault4000);

            int m = 0;
            while (true)
            {
                // Frame layout: lead character, :W:OUNIT:, the unit code text from the dictionary
                // and a null terminator.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:OUNIT:{2}{3}", (char)0x81,"W",typestr, (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);
                // The frame is raw bytes, but the reply is still checked against the OUNIT mark.
                if (AnalyseResult(out returnStr, out errorCode, ir, "OUNIT", 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// 手动校零
        /// </summary>
        /// <returns></returns>
        public iResponse PressureZero()
        {
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                // Zeroing is a write with no argument: lead character, :W:OZERO and a null
                // terminator.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:OZERO{2}", (char)0x81, "W",(char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, "OZERO", 4, 3))
                {
                    // Only a reply containing OK confirms the zeroing; anything else is Fault3002
                    // and a new attempt.
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// 读取压力的目标压力
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            // The set point comes from the OCONT:3 status reply, the same request used by the
            // unit, stable-state and control-mode getters.
            string markstr = "OCONT";
            List<iResult> results = new List<iResult>();
            string[] returnStrs = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            // result stays a default Pressure until a reply fully parses, so that default is what
            // a final failure returns.
            Pressure result = new Pressure();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr+ ":3");
                results.Add(ir);
                // 14, 7, 2 yields two fields, value and unit, matching indices 4 and 5 of the
                // AllData parse (3 + 4 = 7).
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 14, 7, 2))
                {
                    double value = Double.NaN;
                    if(iAnalyzer.ICStringToDouble(returnStrs[0],out value))
                    {
                        if (PressureUnit.IsUnit(returnStrs[1]))
                        {
                            result = new Pressure(value, PressureUnit.Parse(returnStrs[1]));                            
                            return new iResponse<Pressure>(results, result);
                        }
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, errorCode, result);
        }
        /// <summary>
        /// 设置压力的设定压力
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetTargetPressure(Pressure p)
        {
            string markstr = "CSV";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            string unitstr = string.Empty;
            // As in SetPressureUnit, a unit missing from the dictionary is refused with Fault4000
            // before any request is made.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(p.Unit))
                unitstr = UnitIDConverter.UnitStringDictionary[p.Unit];
            else
                return new iResponse(results, iErrorCode.Fault4000);
            int m = 0;
            while (true)
            {
                // The command text is CSV:value:unit, with the value formatted by
                // DataConverter.DoubleToICString and the unit code taken from the dictionary.
                iResult ir = Execute(RWMark.Execute, markstr +":"+ DataConverter.DoubleToICString(p.Value) + ":" + unitstr);

                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// 读取压力稳定状态
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            string markstr = "OCONT";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr + ":3");
                results.Add(ir);
                // 14, 10 selects the field that GetPressureControllerData_AllData reads as
                // returnStrs[7] (3 + 7 = 10).
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 14, 10))
                {
                    // Only "0" (unstable) and "1" (stable) are valid. Any other text is Fault3001,
                    // and a final failure returns PressureStableState.UnKnown.
                    switch (returnStr)
                    {
                        case "0":
                            return new iResponse<PressureStableState>(results, PressureStableState.Unstable);
                        case "1":
                            return new iResponse<PressureStableState>(results, PressureStableState.Stable);
                        default:
                            break;
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureStableState>(results, errorCode, PressureStableState.UnKnown);
        }
        /// <summary>
        /// 检查压力是否已经稳定
        /// </summary>
        /// <returns></returns>
        public iResponse IsPressureStable()
        {
            // Turns the three-way state into pass or fail. Stable succeeds, any other state read
            // without error gives Fault3003, and a failed read passes its own error code on.
            iResponse<PressureStableState> Resp = GetPressureStableState();
            if(Resp.IsCorrect)
                if (Resp.Result == PressureStableState.Stable)
                    return new iResponse(Resp.Content);
                else
                    return new iResponse(Resp.Content, iErrorCode.Fault3003);
            else
                return new iResponse(Resp.Content, Resp.ErrorCode);
        }
        /// <summary>
        /// 读取压力控制模式
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            string markstr = "OCONT";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr + ":3");
                results.Add(ir);
                // 14, 11 lines up with returnStrs[8] of the AllData parse (3 + 8 = 11), its
                // control-mode field.
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 14, 11))
                {
                    // Only "0" (measure) and "1" (control) are valid. Unknown text retries, and a
                    // final failure returns PressureControlMode.UnKnown.
                    switch (returnStr)
                    {
                        case "0":
                            return new iResponse<PressureControlMode>(results, PressureControlMode.Measure);
                        case "1":
                            return new iResponse<PressureControlMode>(results, PressureControlMode.Control);
                        default:
                            break;
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureControlMode>(results, errorCode, PressureControlMode.UnKnown);
        }
        /// <summary>
        /// 设置压力的控制模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            string markstr = "CSTDY";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int m = 0;
            while (true)
            {
                // The mode is sent as its integer enum value after CSTDY:, so the enum's numbers
                // must be the codes the device accepts; any value passed, UnKnown included, is
                // sent the same way.
                iResult ir = Execute(RWMark.Execute, markstr + ":"+((int)mode).ToString());

                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// 切换至压力控制模式
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureControl()
        {
            // Thin wrapper; retries and the OK check happen in SetPressureControlMode.
            return SetPressureControlMode(PressureControlMode.Control);
        }
        /// <summary>
        /// 切换至压力显示模式
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureMeasure()
        {
            return SetPressureControlMode(PressureControlMode.Measure);
        }

        #endregion

        #region 测量

        /// <summary>
        /// 读取真实电参量（mV）
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            string markstr = "OCONT";
            List<iResult> results = new List<iResult>();
            string[] returnStrs = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            // result stays a default Voltage unless a reply parses, and that default is what a
            // final failure returns.
            Voltage result = new Voltage();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr + ":3");
                results.Add(ir);
                // Same 14, 3, 11 parse of OCONT:3 as AllData; indices 2 and 3 hold the electrical
                // value and its unit.
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 14, 3, 11))
                {
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnStrs[2], out value))
                    {
                        // A unit that VoltageUnit does not recognise, such as a current or switch
                        // reading, fails here with Fault3001 and triggers another attempt.
                        if (VoltageUnit.IsUnit(returnStrs[3]))
                        {
                            result = new Voltage(value, VoltageUnit.Parse(returnStrs[3]));
                            // The parsed voltage is converted to millivolts before returning,
                            // whatever voltage unit the device reported.
                            return new iResponse<Voltage>(results, result.ToUnit(VoltageUnit.mV));
                        }
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Voltage>(results, errorCode, result);
        }
        /// <summary>
        /// 读取真实电参量
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            string markstr = "OCONT";
            List<iResult> results = new List<iResult>();
            string[] returnStrs = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr + ":3");
                results.Add(ir);
                // Unlike the mV variant, the unit text is returned as is without validation, so
                // any electrical quantity passes through, including the SW unit that
                // GetMeasureValue_Switch checks for.
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 14, 3, 11))
                {
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnStrs[2], out value))
                        return new iResponse<ValueAndUnit>(results, new ValueAndUnit(value, returnStrs[3]));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // No value is attached after the final failure, only the results and the last error
            // code.
            return new iResponse<ValueAndUnit>(results, errorCode);
        }
        /// <summary>
        /// 读取开关量
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Retries happen inside GetMeasureValue; no further request is made here.
            iResponse<ValueAndUnit> response = GetMeasureValue();
            if (response.IsCorrect)
            {
                // The reading counts as a switch only when the unit text is exactly SW, compared
                // case-sensitively; any other unit is Fault3001 without a retry.
                if (response.Result.Unit != "SW")
                    return new iResponse<OpenCloseState>(response.Content, iErrorCode.Fault3001);
                // Exact floating comparison: 0 maps to Closed, 1 to Opened, and any other value,
                // for example 0.5, is Fault3001.
                if(response.Result.Value == 0)
                    return new iResponse<OpenCloseState>(response.Content, OpenCloseState.Closed);
                else if(response.Result.Value == 1)
                    return new iResponse<OpenCloseState>(response.Content, OpenCloseState.Opened);
                else
                    return new iResponse<OpenCloseState>(response.Content, iErrorCode.Fault3001);
            }
            else
                return new iResponse<OpenCloseState>(response.Content, response.ErrorCode);
        }

        #endregion

        #region 键盘

        /// <summary>
        /// 设置键盘的状态
        /// 指令格式： A:R:OLOCK A:W:OLOCK:0   //LOCK  A:W:OLOCK:1   //UNLOCK
        /// 返回格式： M:OLOCK:OK
        /// </summary>
        /// <param name="state">设置的键盘状态</param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string markstr = "OLOCK";
            int m = 0;
            while (true)
            {               
                // Opened is sent as 0 and every other state, Closed included, as 1. The value goes
                // through the Execute overload that takes an argument array.
                iResult ir = Execute(RWMark.Execute, markstr, new string[] { state == OpenCloseState.Opened ? "0":"1"});
                results.Add(ir);

                string returnStr = string.Empty;
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }
        /// <summary>
        /// 锁定键盘
        /// </summary>
        /// <returns></returns>
        public iResponse LockKeyboard()
        { 
            return SetKeyboardState(OpenCloseState.Closed);
        }

        /// <summary>
        /// 解锁键盘
        /// </summary>
        /// <returns></returns>
        public iResponse UnlockKeyboard()
        { 
            return SetKeyboardState(OpenCloseState.Opened);
        }

        #endregion

        #region 数据读取

        /// <summary>
        /// 读取压力控制器所有数据
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            string markstr = "OCONT";
            List<iResult> results = new List<iResult>();
            string[] returnStrs = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                // This is the only OCONT read here that passes its own iPolicy instance, so its
                // timing and reply handling can differ from the defaults the other getters use.
                iResult ir = Execute(new iPolicy(1000, 200, 1, new char[]{ '\0' }), RWMark.Execute, markstr + ":3");
                results.Add(ir);
                // Fields used: 0 and 1 current pressure and unit, 2 and 3 electrical value and
                // unit, 4 and 5 target pressure and unit, 7 stable state, 8 control mode and 10
                // busy flag. Indices 6 and 9 are not read.
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 14, 3, 11))
                {
                    bool isContinue = true;
                    // returnData starts from PressureControllerData_AllData.Empty and is filled
                    // field by field, rebuilt from scratch on every attempt.
                    PressureControllerData_AllData returnData = PressureControllerData_AllData.Empty;

                    double currentPressure = Double.NaN;
                    // A parse failure only clears isContinue, so every field is still assigned and
                    // the choice between returning and retrying is made once at the end.
                    if(!iAnalyzer.ICStringToDouble(returnStrs[0],out currentPressure))
                        isContinue=false;
                    Unit currentUnit = Unit.unknown;
                    if(!PressureUnit.TryParse(returnStrs[1],out currentUnit))
                            isContinue=false;
                    // The pressure is built even when parsing failed, holding NaN or Unit.unknown,
                    // but such data is never returned because isContinue is then false.
                    returnData.CurrentPressure = new Pressure(currentPressure,currentUnit);

                    // The electrical unit is copied as raw text without validation; only its value
                    // has to parse.
                    returnData.ElectricalUnit = returnStrs[3];
                    double eleValue = Double.NaN;
                    if(!iAnalyzer.ICStringToDouble(returnStrs[2],out eleValue))
                        isContinue=false;
                    else
                        returnData.ElectricalValue =eleValue;

                    double targetPressure = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnStrs[4], out targetPressure))
                        isContinue = false;
                    Unit targettUnit = Unit.unknown;
                    if (!PressureUnit.TryParse(returnStrs[5], out targettUnit))
                        isContinue = false;
                    returnData.TargetPressure = new Pressure(targetPressure, targettUnit);

                    // Stable state and control mode never fail the read: any text other than 0 or
                    // 1 becomes UnKnown.
                    if (returnStrs[7] == "0")
                        returnData.StableState = PressureStableState.Unstable;
                    else if (returnStrs[7] == "1")
                        returnData.StableState = PressureStableState.Stable;
                    else
                        returnData.StableState = PressureStableState.UnKnown;

                    if (returnStrs[8] == "0")
                        returnData.ControlMode = PressureControlMode.Measure;
                    else if (returnStrs[8] == "1")
                        returnData.ControlMode = PressureControlMode.Control;
                    else
                        returnData.ControlMode = PressureControlMode.UnKnown;

                    // IsError is set to false on every parse; no field of the reply feeds it.
                    returnData.IsError =false ;

                    // Only 0 means idle. Both 1 and any unexpected text report busy.
                    if (returnStrs[10] == "0")
                        returnData.IsBusy = false;
                    else if (returnStrs[10] == "1")
                        returnData.IsBusy = true;
                    else
                        returnData.IsBusy = true;

                    // Any of the four numeric or unit checks failing gives Fault3001 and another
                    // attempt.
                    if(isContinue)
                        return new iResponse<PressureControllerData_AllData>(results,returnData);
                    else
                        errorCode=iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureControllerData_AllData>(results, errorCode);
        }

        #endregion

        #region IPressureRangeReadable 成员

        /// <summary>
        /// Backing field for the PressureRange property, filled on first access.
        /// </summary>
        private PressureRange _PressureRange;
        /// <summary>
        /// 获取压力量程
        /// </summary>
        public PressureRange PressureRange
        {
            get
            {
                // The device is queried only while the cached range is empty according to
                // PressureRange.IsEmpty. Once a non-empty range is stored, later gets return it
                // without I/O, so a later change on the device is not seen.
                if (PressureRange.IsEmpty(_PressureRange))
                {
                    // The response's error code is dropped and whatever Result holds is cached; if
                    // a failed read leaves it empty, the next get tries again.
                    _PressureRange = GetPressureRange().Result;
                }
                return _PressureRange;
            }
        }

        #endregion

        #region IStepPressureController 成员

        /// <summary>
        /// Sends CPSTEP with the step value as its single argument, formatted by
        /// DataConverter.DoubleToICString, and succeeds only on an OK reply.
        /// </summary>
        public iResponse SetStepValue(double stepValue)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string markstr = "CPSTEP";
            int m = 0;
            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr, new string[]{DataConverter.DoubleToICString(stepValue)});

                results.Add(ir);

                string returnStr = string.Empty;
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        public iResponse StepAddPressure()
        {
            string markstr = string.Empty;

            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;

            // CPADD is sent with no argument.
            markstr = "CPADD";           

            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr);

                results.Add(ir);

                returnStr = string.Empty;
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Only after every attempt has failed, the last error code is translated through
            // InchingErrorCode.ParseOnePiston; successful replies return before reaching this.
            errorCode = InchingErrorCode.ParseOnePiston(errorCode);
            return new iResponse(results, errorCode);
        }

        public iResponse StepLessPressure()
        {
            string markstr = string.Empty;

            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;

            // CPDEC mirrors CPADD, also sent without an argument.
            markstr = "CPDEC";            

            while (true)
            {
                iResult ir = Execute(RWMark.Execute, markstr);

                results.Add(ir);

                returnStr = string.Empty;
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Same error translation as StepAddPressure, applied only on the final failure.
            errorCode = InchingErrorCode.ParseOnePiston(errorCode);
            return new iResponse(results, errorCode);            
        }

        #endregion

        #region ISerialNumberModifiable 成员

        /// <summary>
        /// Alias of GetSerialNumber; GetSN calls this one.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return GetSerialNumber();
        }

        #endregion

        #region IMeasureValueReadable_Switch 成员


        public iResponse SetMeasureItem(MeasureItem item)
        {
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            
            int m = 0;
            while (true)
            {
                // The item enters the frame as the text of item.ToString(), unlike Set24VState and
                // SetHartFunctionItem, which send integer values.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:MCONE:{2}{3}", (char)0x81, "W", item.ToString(), (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);
                // The reply must echo MCONE and contain OK; any other reply is retried with
                // Fault3002.
                if (AnalyseResult(out returnStr, out errorCode, ir, "MCONE", 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        #endregion

        #region I24VStateChangable 成员

        public iResponse Set24VState(Power24VState state)
        {
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int m = 0;
            while (true)
            {
                // The state's integer value follows O24V:, so the Power24VState values must be the
                // codes the device expects.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:O24V:{2}{3}", (char)0x81, "W", ((int)state).ToString(), (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, "O24V", 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }


        public iResponse Open24V()
        {
            // Both wrappers rely on Set24VState for retries and OK checking.
            return Set24VState(Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Close);
        }

        #endregion

        #region IMeasureValueReadable_Switch 成员


        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {

            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string markstr="HARTSW";
            int m = 0;
            while (true)
            {
                // The mark is written literally into the frame, while markstr holds the same text
                // for AnalyseResult to check.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:HARTSW:{2}{3}", (char)0x81, "W", ((int)item).ToString(), (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);

                string returnStr = string.Empty;
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }


        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // value is reused across attempts and filled only just before a successful return.
            HartFunctionValue value=HartFunctionValue.Empty;
            string markstr="MVAL";
            int m = 0;
            while (true)
            {
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:MVAL{2}", (char)0x81, "R", (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);

                string[] returnStrs = new string[]{};
                // First try: four fields, read as transmitter value and unit followed by
                // calibration value and unit.
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 8, 4, 4))
                {
                    double transValue = Double.NaN;
                    double calValue = Double.NaN;
                    // Both numbers must parse; the unit texts are taken as they are.
                    if (iAnalyzer.ICStringToDouble(returnStrs[0], out transValue) && iAnalyzer.ICStringToDouble(returnStrs[2], out calValue))
                    {
                        value.Transmitter= new ValueAndUnit(transValue, returnStrs[1]);
                        value.Calibration= new ValueAndUnit(calValue, returnStrs[3]);
                        return new iResponse<HartFunctionValue>(results, value);
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else if (errorCode == iErrorCode.Fault2001)
                {
                    // When the four-field parse fails with Fault2001, the same reply is parsed
                    // again as three fields whose middle one holds a unit and a value separated by
                    // spaces. Other errors go straight to the retry step.
                    if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 7, 4, 3))
                    {
                        // Example: a middle field of ' mA   4.000 ' is trimmed to 'mA   4.000',
                        // the loop collapses repeated spaces to 'mA 4.000', and the split gives mA
                        // and 4.000.
                        returnStrs[1] = returnStrs[1].Trim();
                        while (returnStrs[1].Contains("  "))
                            returnStrs[1] = returnStrs[1].Replace("  ", " ");
                        string[] s=returnStrs[1].Split(new char[]{' '});
                        // Fewer than two pieces, such as a middle field without a space, cannot
                        // supply both unit and value, so the attempt fails with Fault3001.
                        if (s.Length < 2)
                            errorCode = iErrorCode.Fault3001;
                        else
                        {
                            // rrs restores the four-field order: first field, the two pieces of
                            // the middle field, then the last field. The first piece therefore
                            // becomes the transmitter unit and the second the calibration value.
                            string[] rrs = new string[] { returnStrs[0], s[0], s[1], returnStrs[2] };
                            double transValue = Double.NaN;
                            double calValue = Double.NaN;
                            if (iAnalyzer.ICStringToDouble(rrs[0], out transValue) && iAnalyzer.ICStringToDouble(rrs[2], out calValue))
                            {
                                value.Transmitter = new ValueAndUnit(transValue, rrs[1]);
                                value.Calibration = new ValueAndUnit(calValue, rrs[3]);
                                return new iResponse<HartFunctionValue>(results, value);
                            }
                            else
                                errorCode = iErrorCode.Fault3001;
                        }
                    }
                }
                    // Reached on every unsuccessful path, including error codes other than
                    // Fault2001, which get no second parse.
                    m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<HartFunctionValue>(results, errorCode);
        }

        #endregion

        #region IMeasureValueReadable_Switch 成员


        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int m = 0;
            while (true)
            {
                // The work type is sent as its integer enum value after MSWI:.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:MSWI:{2}{3}", (char)0x81, "W", ((int)type).ToString(), (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);

                if (AnalyseResult(out returnStr, out errorCode, ir, "MSWI", 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }


        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            SwitchTriggerValue value = SwitchTriggerValue.Empty;
            string markstr = "RSWI";
            int m = 0;
            while (true)
            {
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:RSWI{2}", (char)0x81, "R", (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);

                string[] returnStrs = new string[] { };
                // Four fields: pressure value, pressure unit, switch state and trigger flag.
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 7, 3, 4))
                {
                    bool isContinue = true;
                    double pressureValue = Double.NaN;

                    // The pressure needs both a parseable number and a unit that PressureUnit
                    // recognises, or the attempt fails.
                    if (iAnalyzer.ICStringToDouble(returnStrs[0], out pressureValue) && PressureUnit.IsUnit(returnStrs[1]))
                    {
                            value.PressureValue = new Pressure(pressureValue, Unit.Parse(returnStrs[1]));
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        isContinue = false;
                    }

                    // 0 is Closed and 1 is Opened; anything else is Fault2003 rather than the
                    // Fault3001 used for the pressure fields.
                    if (returnStrs[2].Equals("0"))
                        value.SwitchState = OpenCloseState.Closed;
                    else if (returnStrs[2].Equals("1"))
                        value.SwitchState = OpenCloseState.Opened;
                    else
                    {
                        errorCode = iErrorCode.Fault2003;
                        isContinue = false;
                    }

                    // Trigger flag: 0 is false, 1 is true, and any other text is Fault2003.
                    if (returnStrs[3].Equals("0"))
                        value.IsTrigger = false;
                    else if (returnStrs[3].Equals("1"))
                        value.IsTrigger = true;
                    else
                    {
                        errorCode = iErrorCode.Fault2003;
                        isContinue = false;
                    }

                    // All three checks run before this test, so when several fail, the code of the
                    // last failing one is what a final failure reports: trigger over switch over
                    // pressure.
                    if (isContinue)
                        return new iResponse<SwitchTriggerValue>(results, value);
                }
                    m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<SwitchTriggerValue>(results, errorCode);
        }
        /// <summary>
        /// 解锁开关动作状态
        /// </summary>
        /// <returns></returns>
        public iResponse UnlockSwitchTriggerState()
        {
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int m = 0;
            while (true)
            {
                // MSTIO is a write with no argument, answered by OK on success.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:{1}:MSTIO{2}", (char)0x81, "W", (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);

                if (AnalyseResult(out returnStr, out errorCode, ir, "MSTIO", 4, 3))
                {
                    if (returnStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        #endregion

        #region 私有成员

        public override bool IsExist()
        {
            // The device exists only when an OVER reply arrives and its text contains 1089. A
            // communication failure also yields false, so false does not separate a missing device
            // from another model.
            iResponse<string> response = GetVersion();
            if (response.IsCorrect)
            {
                if (isConST1089(response.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        public override string GetName()
        {
            // Success also overwrites Name, replacing the ConST1089 default set at construction.
            // Failure returns an empty string and leaves Name unchanged.
            iResponse<string> response = GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }

        public override string GetSN()
        {
            // Success stores the number in SN; failure returns an empty string and leaves SN
            // unchanged.
            iResponse<string> response = GetCode();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }

        private bool isConST1089(string versionPrefix)
        {
            // Upper-casing does not affect digits, so this is a plain substring test: any text
            // containing 1089 anywhere matches.
            if (versionPrefix.ToUpper().Contains("1089"))
                return true;
            else
                return false;
        }

        #endregion

        #region 兼容性

        /// <summary>
        /// 读取标准装置类型
        /// 兼容1088
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceType()
        {
            // Same OTYPE read and single-field parse as GetDevType, but the request is a
            // hand-built frame: lead character, :R:OTYPE and a null terminator.
            string markstr = "OTYPE";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {

                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}{2}", (char)0x81, markstr, (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    return new iResponse<string>(results, returnStr);
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, errorCode, returnStr);
        }
        /// <summary>
        /// 读取标准装置编号
        /// 兼容1088
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceNumber()
        {
            // Same OCODE read as GetSerialNumber, sent as a hand-built frame with the same layout
            // as GetStandardDeviceType.
            string markstr = "OCODE";
            List<iResult> results = new List<iResult>();
            string returnStr = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {

                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}{2}", (char)0x81, markstr, (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));

                results.Add(ir);
                if (AnalyseResult(out returnStr, out errorCode, ir, markstr, 4, 3))
                {
                    return new iResponse<string>(results, returnStr);
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, errorCode, returnStr);
        }
        /// <summary>
        /// 读取标准器压力量程
        /// 兼容1088
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            // Same ORAN frame and three-field parse as GetPressureRange; only the lead character
            // of the frame differs.
            string markstr = "ORAN";
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int m = 0;
            while (true)
            {
                // Min, max and unit must all parse, or Fault3001 leads to another attempt, exactly
                // as in GetPressureRange.
                byte[] bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN{1}", (char)0x81, (char)0x00));
                iResult ir = Execute(new iBinaryCommand(bytes));
                results.Add(ir);
                string[] returnStrs = new string[] { };
                if (AnalyseResult(out returnStrs, out errorCode, ir, markstr, 6, 3, 3))
                {
                    bool isContinue = true;

                    double min = Double.NaN;
                    double max = Double.NaN;

                    if (!iAnalyzer.ICStringToDouble(returnStrs[0], out min) || !iAnalyzer.ICStringToDouble(returnStrs[1], out max))
                        isContinue = false;

                    if (!PressureUnit.IsUnit(returnStrs[2]))
                        isContinue = false;

                    if (isContinue)
                        return new iResponse<PressureRange>(results, new PressureRange(min, max, PressureUnit.Parse(returnStrs[2])));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                m++;
                if (m > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(results, errorCode);
        }
        #endregion
    }
}
