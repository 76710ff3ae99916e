/*
 * Talks to a ValsaRel pressure controller over a network or serial link. Each device command is
 * wrapped in a method that returns an iResponse holding every raw exchange, plus either a parsed
 * value or an error code. Nearly every method follows one pattern: build a command, send it, pass
 * the reply to the inherited AnalyseResult, then either parse fields or check for "OK", retrying
 * up to RetryCount extra times with RetryTimeSpan pauses. Some commands go through Execute with a
 * read/write mark; others are assembled as ISO-8859-1 byte frames and sent as iBinaryCommand. Step
 * pressure changes choose between paired add or decrease commands from the cached PressureRange
 * and a fresh pressure reading, and several readers share one OCONT:3 query, differing only in
 * which fields they take.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.ValsaRel;
using Selbera.Comm.Core;
using CpsString = Selbera.Comm.Commander.ConST.CpsString;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Device.ValsaRel.Data;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;

//1.设备指令： OVER，返回结果	基本信息，如VALSAREL V02.22 02-2011

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 此类实现ValsaRel的常用功能，一些特殊功能，如设置设备编号，设备类型则不提供实现
    /// </summary>
    [Serializable]
    public class ValsaRel : ConSTBaseDevice,
        IVersionReadable, IVersionStringReadable,
        IDevTypeModifiable, ISerialNumberModifiable, IResettable,
        IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable,IPressureZeroable,IPressureSetValueModifiable,IPressureStableStateReadable,IPressureControlModeModifiable,//   测压...
        IMeasureValueReadable_mV, IKeyboardLockable, IPressureControllerDataReadable_AllData,
        IMeasureValueReadable,  I24VStateChangable, IMeasureValueReadable_Switch,
        IStepPressureController
    {
        #region 构造函数
        /// <summary>
        /// Every constructor ends with ConstructDefaultInfo, whichever transport it sets up. That
        /// way the name, the default communication settings and the ISO-8859-1 encoding are applied
        /// the same way for TCP/UDP, serial and injected clients. A new constructor must call it
        /// too, or it keeps whatever encoding the base class chose.
        /// </summary>
        public ValsaRel(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public ValsaRel(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public ValsaRel(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Only the port name is supplied here. The base class receives the same defaults that
        /// ConstructDefaultInfo records afterwards: 4800 baud, eight data bits, two stop bits and
        /// no parity.
        /// </summary>
        public ValsaRel(String serialPortName)
            : base(serialPortName,
            new DefaultDeviceCommSettings(false, false, true,
                DeviceCommSettingsValue.BaudRate.BaudRate_4800, DeviceCommSettingsValue.DataBits.EIGHT, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public ValsaRel(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public ValsaRel(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Records the default settings, sets Name to "ValsaRel" until GetName replaces it with the
        /// device's own type string, and switches the client encoding to ISO-8859-1. That encoding
        /// maps every char from U+0000 to U+00FF to exactly one byte. So the U+0081 lead char of
        /// the hand-built frames below stays the single byte 0x81, and reply bytes above 0x7F come
        /// back one char each.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            //设置预情况下的通讯配置
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true,
                DeviceCommSettingsValue.BaudRate.BaudRate_4800, DeviceCommSettingsValue.DataBits.EIGHT, StopBits.Two, Parity.None));
            this.Name = "ValsaRel";
            // The encoding is changed on the Settings object first and then pushed back through
            // SetCommSettings. Reversing these two steps would reapply the settings before the new
            // encoding is in them.
            this.CommInstance.Settings.Encoding = Encoding.GetEncoding("iso-8859-1");
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }

        #endregion

        #region 版本信息
        /// <summary>
        /// Sends OVER through GetVersion, including all its retries, and answers true only when a
        /// reply was accepted and contains VALSAREL in any letter case. A transport failure and a
        /// reply from a different kind of device both give false, so the two cases cannot be told
        /// apart here.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = GetVersion();
            if (response.IsCorrect)
            {
                if (isValsaRel(response.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Reads the type string with OTYPE through GetDevType. Only on success is it stored in
        /// Name; on failure Name keeps its earlier value, the "ValsaRel" default or a previous
        /// reading, and an empty string is returned.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> response = GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            else
                //连接被关闭或者读取失败
                return String.Empty;
        }
        /// <summary>
        /// Reads OCODE via GetCode, which delegates to GetSerialNumber, and caches the text in SN
        /// only when the read succeeds. Otherwise SN is left untouched and an empty string is
        /// returned.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> response = GetCode();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            else
                //连接被关闭或者读取失败
                return String.Empty;
        }

        /// <summary>
        /// Case-insensitive substring test made by upper-casing the input. For example, "ValsaRel
        /// V02.22 02-2011" becomes "VALSAREL V02.22 02-2011" and matches anywhere in the text, so
        /// surrounding version or date text does not matter.
        /// </summary>
        private Boolean isValsaRel(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("VALSAREL"))
                return true;
            else
                return false;
        }

        // 读取版本号，如CPS736V03.62B030，根据它判断产品型号
        public iResponse<iVersion> GetiVersion()
        {
            #region 常规
            // Sends the same OVER request as GetVersion, but parses the text into an iVersion so
            // that only its prefix is checked for the device name.
            string commandLineFormat = CpsString.OVER;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            // The loop counts attempts from zero and tests the exit after each attempt. With
            // RetryCount 2 the command is sent at most three times with two pauses in between, and
            // there is no pause after the last try. The same shape is used throughout this class.
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult tempIResult = this.Execute(ConST.RWMark.R, commandLineFormat);
                #endregion
                // Every attempt, failed or not, is appended before the reply is judged. The
                // returned response therefore carries the full exchange history for diagnosis.
                tempIResultList.Add(tempIResult);
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 4, 3))
                {
                    iVersion version = iAnalyzer.SELVENOVersionToiVersion(result);
                    // A reply that parses but whose prefix does not contain VALSAREL stops the
                    // retries at once. It returns Fault3001 together with the parsed version, so a
                    // caller can still see which device answered.
                    if(isValsaRel(version.Prefix))
                    return new iResponse<iVersion>(tempIResultList, version);
                    else
                        return new iResponse<iVersion>(tempIResultList, iErrorCode.Fault3001, version);
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // Reached only when no attempt was accepted. errorCode then holds what AnalyseResult
            // reported on the final attempt, and the version is iVersion.Empty.
            return new iResponse<iVersion>(tempIResultList, errorCode, iVersion.Empty);
        }
        // 读取版本号，如CPS736V03.62B030，根据它判断产品型号
        public iResponse<String> GetVersion()
        {
            #region 常规
            string commandLineFormat = CpsString.OVER;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult tempIResult = this.Execute(ConST.RWMark.R, commandLineFormat);
                #endregion
                tempIResultList.Add(tempIResult);
                // Unlike GetiVersion, this method performs no VALSAREL check. Any reply
                // AnalyseResult accepts is returned as raw text, and IsExist applies the name test
                // itself.
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 4, 3))
                    return new iResponse<String>(tempIResultList, result);
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // On failure the text from the last AnalyseResult call is returned alongside the error
            // code, so a caller may still see a partial reply.
            return new iResponse<String>(tempIResultList, errorCode, result);
        }

        #endregion
        #region 设置和读取仪器类型
        public iResponse<string> GetDevType()
        {
            #region 常规
            // OTYPE read through Execute with the read mark. The accepted text is returned
            // unchanged; GetName stores it, and GetStandardDeviceType sends the same command as a
            // hand-built binary frame.
            string commandLineFormat = CpsString.OTYPE;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult tempIResult = this.Execute(ConST.RWMark.R, commandLineFormat);
                #endregion
                tempIResultList.Add(tempIResult);
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 4, 3))
                    return new iResponse<String>(tempIResultList, result);
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(tempIResultList, errorCode, result);
        }
        /// <summary>
        /// ValsaRel设备类型不能修改
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [Obsolete("ValsaRel不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            // The Obsolete attribute with error set to true stops code from calling this on the
            // concrete class. A call made through an interface that the method implements is not
            // blocked by the attribute and reaches this body, which sends nothing and returns a
            // new iResponse.
            return new iResponse();
        }

        #endregion
        #region 设置和读取设备编号
        public iResponse<string> GetSerialNumber()
        {
            #region 常规
            // OCODE read with the same retry shape as GetDevType. GetCode and, through it, GetSN
            // both end up here.
            string commandLineFormat = CpsString.OCODE;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult tempIResult = this.Execute(ConST.RWMark.R, commandLineFormat);
                #endregion
                tempIResultList.Add(tempIResult);
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 4, 3))
                    return new iResponse<String>(tempIResultList, result);
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(tempIResultList, errorCode, result);
        }
        /// <summary>
        /// ValsaRel设备编号不能修改
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [Obsolete("ValsaRel不可设置设备编号", true)]
        public iResponse SetSerialNumber(string code)
        {
            // Same arrangement as SetDevType: calling it on the concrete class is a compile error,
            // and an interface call gets a new iResponse without any device traffic.
            return new iResponse();
        }

        #endregion
        #region 设备重新初始化
        public iResponse Reset()
        {
            #region 常规
            // CPINIT is sent with the write mark. A successful transport is not enough on its own:
            // the reply text must contain "OK".
            string commandLineFormat = CpsString.CPINIT;
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                // R读取，W写入
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                #endregion
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                string strResult = string.Empty;
                if (AnalyseResult(out strResult, out errorCode, iResult, commandLineFormat, 4, 3))
                {
                    // string.Contains is an ordinal, case-sensitive test, so a reply of "ok"
                    // counts as a refusal. The errorCode becomes Fault3002 and the command is sent
                    // again.
                    if (strResult.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // After the final attempt the code is either AnalyseResult's own error or Fault3002,
            // the latter when the device answered but without OK.
            return new iResponse(iResultList, errorCode);
        }
        #endregion
        #region 压力值读取、修改、置零
        public iResponse<Pressure> GetPressure()
        {
            #region 常规
            // MPV is read and split into a number and a unit. For example, parts "12.5" and "kPa"
            // give Pressure 12.5 kPa through PressureUnit.Parse.
            string commandLineFormat = CpsString.MPV;
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult iResult = this.Execute(ConST.RWMark.R, commandLineFormat);
                #endregion
                iResultList.Add(iResult);
                string[] apartResultLine;
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 5, 3, 2))
                {
                    Double dataValueTemp = Double.NaN;
                    // Both checks must pass. A number that ICStringToDouble rejects, or a unit
                    // text PressureUnit does not know, turns an accepted transport into Fault3001
                    // and triggers another attempt.
                    if (iAnalyzer.ICStringToDouble(apartResultLine[0], out dataValueTemp) && 
                        PressureUnit.IsUnit(apartResultLine[1]))
                    {
                        return new iResponse<Pressure>(iResultList, new Pressure(dataValueTemp, PressureUnit.Parse(apartResultLine[1])));
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Pressure>(iResultList, errorCode);
        }
        /// <summary>
        /// 如ValsaRel返回的是数据：
        /// 量程	£	下限：0.0000	kPa，
        /// 上限：0.1000	kPa
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // The ORAN request is built as raw bytes: U+0081, ":R:", the ORAN command text and a
            // terminating NUL. The frame is rebuilt on every attempt but is identical each time.
            string commandLineFormat = CpsString.ORAN;
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int i = 0; ; i++)
            {
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\u0081', commandLineFormat));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                string[] apartResultLine;
                // The reply parts are used as lower limit, upper limit and unit, in that order.
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 6, 3, 3))
                {
                    bool isOk = true;
                    double valueMin = Double.NaN;
                    double valueMax = Double.NaN;
                    // The || short-circuits, so when the lower limit fails the upper is not parsed
                    // at all. Either numeric failure, or an unknown unit, gives Fault3001. With
                    // the summary's example, "0.0000", "0.1000" and "kPa" become a range of 0 to
                    // 0.1 kPa.
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[0], out valueMin) || !iAnalyzer.ICStringToDouble(apartResultLine[1], out valueMax))
                        isOk = false;
                    if (!PressureUnit.IsUnit(apartResultLine[2]))
                        isOk = false;
                    if (isOk)
                        return new iResponse<PressureRange>(iResultList, new PressureRange(valueMin, valueMax, PressureUnit.Parse(apartResultLine[2])));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(iResultList, errorCode);
        }
        /// <summary>
        /// 如ValsaRel返回的是数据：
        /// 压力控制范围£下限：8.200000E-007PSI，上限：7.500000E+001PSI
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            // Uses the same ORAN request and identical parsing as GetPressureRange, but sends it
            // through Execute with the read mark instead of a hand-built frame.
            string commandLineFormat = CpsString.ORAN;
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int i = 0; ; i++)
            {
                iResult iResult = this.Execute(ConST.RWMark.R, commandLineFormat);
                iResultList.Add(iResult);
                string[] apartResultLine;
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 6, 3, 3))
                {
                    bool isOk = true;
                    double valueMin = Double.NaN;
                    double valueMax = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[0], out valueMin) || !iAnalyzer.ICStringToDouble(apartResultLine[1], out valueMax))
                        isOk = false;
                    if (!PressureUnit.IsUnit(apartResultLine[2]))
                        isOk = false;
                    if (isOk)
                        return new iResponse<PressureRange>(iResultList, new PressureRange(valueMin, valueMax, PressureUnit.Parse(apartResultLine[2])));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(iResultList, errorCode);
        }

        #region 设置和读取压力值类型


        public iResponse<Unit> GetPressureUnit()
        {
            #region 常规
            // OCONT with argument 3 is sent with the write mark. Its reply is a multi-field status
            // line, and this reader keeps a single field. GetTargetPressure,
            // GetPressureStableState, GetPressureControlMode, GetMeasureValue_mV, GetMeasureValue
            // and GetPressureControllerData_AllData send the same query and differ only in the
            // AnalyseResult arguments and how the text is read.
            string commandLineFormat = CpsString.OCONT;
            List<iResult> iResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":3");
                #endregion
                iResultList.Add(iResult);
                if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 17, 4))
                {
                    // Only text that PressureUnit recognises is accepted. Anything else gives
                    // Fault3001 and the query is repeated.
                    if (PressureUnit.IsUnit(result))
                    {
                        return new iResponse<Unit>(iResultList, PressureUnit.Parse(result));
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // On total failure the response still carries PressureUnit.unknown as its value, so
            // callers get a definite unit object together with the error.
            return new iResponse<Unit>(iResultList, errorCode, PressureUnit.unknown);
        }
        /// <summary>
        /// 设定设备压力值的显示类型，ValsaRel似乎只能为kPa和psi
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            string unitValue = string.Empty;
            // A unit without an entry in UnitIDConverter.UnitStringDictionary is rejected with
            // Fault4000 before any byte is sent. The returned exchange list is then empty.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                unitValue = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(iResultList, iErrorCode.Fault4000);
            #endregion
            for (int i = 0; ; i++)
            {
                // The frame is U+0081, ":W:OUNIT:", the unit's dictionary text and NUL. The
                // command name is written here as a literal, while AnalyseResult is given
                // CpsString.OUNIT to match the reply.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}:{2}\0", '\u0081', "OUNIT", unitValue));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                if (AnalyseResult(out result, out errorCode, iResult, CpsString.OUNIT, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }

        #endregion
     

        public iResponse PressureZero()
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                // OZERO is sent as a write frame with no argument. Only a reply containing "OK"
                // ends the retries early; any other accepted text becomes Fault3002.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}\0", '\u0081', "OZERO"));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                if (AnalyseResult(out result, out errorCode, iResult, CpsString.OZERO, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }
        #endregion
        #region 目标值读取、修改
        /// <summary>
        /// 必须首先切换到目标值的后再固定压力才能读到
        /// </summary>
        /// <returns>如果失败，返回的内容里的result结果为空</returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            #region 常规
            string commandLineFormat = CpsString.OCONT;
            List<iResult> iResultList = new List<iResult>();
            string[] apartResultLine = new string[2];
            iErrorCode errorCode = new iErrorCode();
            // pressure keeps its default value unless parsing succeeds, and that default is what a
            // failed call hands back with its error code.
            Pressure pressure = new Pressure();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":3");
                #endregion
                iResultList.Add(iResult);
                // From the OCONT:3 reply this reader takes a number and a unit for the target. An
                // unparseable number and an unknown unit both give Fault3001 and another query.
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 17, 7, 2))
                {
                    Double dataValueTemp = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[0], out dataValueTemp))
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                    else if (PressureUnit.IsUnit(apartResultLine[1]))
                    {
                        pressure = new Pressure(dataValueTemp, PressureUnit.Parse(apartResultLine[1]));
                        return new iResponse<Pressure>(iResultList, pressure);
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Pressure>(iResultList, errorCode, pressure);
        }
        /// <summary>
        /// 设置目标压力
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetTargetPressure(Pressure p)
        {
            #region 常规
            string commandLineFormat = CpsString.CSV;
            List<iResult> iResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            string unitValue = string.Empty;
            // The unit must be in the same dictionary SetPressureUnit uses. Otherwise Fault4000 is
            // returned with nothing sent.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(p.Unit))
                unitValue = UnitIDConverter.UnitStringDictionary[p.Unit];
            else
                return new iResponse(iResultList, iErrorCode.Fault4000);
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                // The command is the CSV text, a colon, the value formatted by
                // DataConverter.DoubleToICString, a colon, and the unit text. The value and unit
                // travel together in one command.
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":" +
                    DataConverter.DoubleToICString(p.Value) + ":" + unitValue);
                #endregion
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }

        #endregion
        #region 压力稳定状态
        public iResponse<PressureStableState> GetPressureStableState()
        {
            #region 常规
            string commandLineFormat = CpsString.OCONT;
            List<iResult> iResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":3");
                #endregion
                iResultList.Add(iResult);
                if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 17, 10))
                {

                    // The chosen field must be exactly "0" (not stable) or "1" (stable). Any other
                    // text, including padding, falls out of the switch into Fault3001 and another
                    // attempt.
                    switch (result)
                    {
                        case "0":
                            return new iResponse<PressureStableState>(iResultList, PressureStableState.DisStable);
                        case "1":
                            return new iResponse<PressureStableState>(iResultList, PressureStableState.Stable);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // When no attempt gives a recognised flag, the response carries
            // PressureStableState.unknown along with the last error.
            return new iResponse<PressureStableState>(iResultList, errorCode, PressureStableState.unknown);
        }
        /// <summary>
        /// Turns the state into pass or fail with a single read and no waiting. Stable gives a
        /// plain success, any other state gives Fault3003, and a failed read passes its own error
        /// code through.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> response = GetPressureStableState();
            if (response.IsCorrect)
                if (response.Result == PressureStableState.Stable)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            else
                return new iResponse(response.Content, response.ErrorCode);
        }

        #endregion
        #region 切换压力控制状态
        /// <summary>
        /// OCONT:3 读取是否定压，返回0代表测量，1代表定压
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            #region 常规
            string commandLineFormat = CpsString.OCONT;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult tempIResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":3");
                #endregion
                tempIResultList.Add(tempIResult);
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 17, 11))
                {
                    // "0" maps to Test (measuring) and "1" to Constant (holding pressure).
                    // GetPressureControllerData_AllData applies the same mapping to its own mode
                    // field.
                    switch (result)
                    {
                        case "0":
                            return new iResponse<PressureControlMode>(tempIResultList, PressureControlMode.Test);
                        case "1":
                            return new iResponse<PressureControlMode>(tempIResultList, PressureControlMode.Constant);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureControlMode>(tempIResultList, errorCode, PressureControlMode.unknown);
        }
        /// <summary>
        /// CSTDY:0 改变是否定压
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            #region 常规
            string commandLineFormat = CpsString.CSTDY;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                // The mode is sent as its enum integer value after CSTDY and a colon. What the
                // device receives therefore depends on how PressureControlMode is numbered, and
                // the reply must contain "OK".
                iResult tempIResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":" +
                    ((int)mode).ToString());
                #endregion
                tempIResultList.Add(tempIResult);
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(tempIResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(tempIResultList, errorCode);
        }
        /// <summary>
        /// CSTDY:1 改变为定压
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureControl()
        {
            return this.SetPressureControlMode(PressureControlMode.Constant);
        }
        /// <summary>
        /// CSTDY:0 改变为测量
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureMeasure()
        {
            return this.SetPressureControlMode(PressureControlMode.Test);
        }
        #endregion
        #region 获取压力、开关电压、温度
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            #region 常规
            string commandLineFormat = CpsString.OCONT;
            List<iResult> iResultList = new List<iResult>();
            string[] apartResultLine = new string[0];
            iErrorCode errorCode = new iErrorCode();
            Voltage voltage = new Voltage();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":3");
                #endregion
                iResultList.Add(iResult);
                // Takes a number and a unit from the OCONT:3 reply. The unit must be a voltage
                // unit known to VoltageUnit, or Fault3001 follows.
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 17, 5, 2))
                {
                    Double dataValueTemp = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[0], out dataValueTemp))
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                    else if(VoltageUnit.IsUnit(apartResultLine[1]))
                    {
                        voltage = new Voltage(dataValueTemp, VoltageUnit.Parse(apartResultLine[1]));
                        // The reading is converted before returning. For example, a value of 1.5
                        // in V comes back as 1500 mV, so callers always receive millivolts on
                        // success.
                        return new iResponse<Voltage>(iResultList, voltage.ToUnit(VoltageUnit.mV));
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // On failure voltage is still the default Voltage; it is never built or converted.
            return new iResponse<Voltage>(iResultList, errorCode, voltage);
        }
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            #region 常规
            string commandLineFormat = CpsString.OCONT;
            List<iResult> iResultList = new List<iResult>();
            string[] apartResultLine;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat + ":3");
                #endregion
                iResultList.Add(iResult);
                // Parses the same two fields as GetMeasureValue_mV, but the unit text is kept
                // exactly as sent and is not validated. A switch reading with unit "SW" therefore
                // passes, and GetMeasureValue_Switch relies on that.
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 17, 5, 2))
                {
                    Double dataValueTemp = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[0], out dataValueTemp))
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                    else
                    {
                        return new iResponse<ValueAndUnit>(iResultList, new ValueAndUnit(dataValueTemp, apartResultLine[1]));
                    }
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<ValueAndUnit>(iResultList, errorCode);
        }
        #endregion
        #region IMeasureValueReadable_Switch成员
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Accepts only unit "SW" with a value of exactly 0 (Close) or 1 (Open). A pressure or
            // voltage reading, or any other value such as 0.5, gives Fault3001, while read errors
            // pass through unchanged.
            iResponse<ValueAndUnit> response = this.GetMeasureValue();
            if (!response.IsCorrect)
                return new iResponse<OpenCloseState>(response.Content, response.ErrorCode);
            else if (response.Result.Unit != "SW")
                return new iResponse<OpenCloseState>(response.Content, iErrorCode.Fault3001);
            else if (response.Result.Value == 0)
                return new iResponse<OpenCloseState>(response.Content, OpenCloseState.Close);
            else if (response.Result.Value == 1)
                return new iResponse<OpenCloseState>(response.Content, OpenCloseState.Open);
            else
                return new iResponse<OpenCloseState>(response.Content, iErrorCode.Fault3001);
        }

        #endregion
        #region 设置和读取键盘状态
        /// <summary>
        /// VALSAREL的键盘状态以0为开，1为关
        /// </summary>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string result = String.Empty;
            string commandLineFormat = CpsString.OLOCK;
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                // R读取，W写入
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat,
                    new string[] { state == OpenCloseState.Open ? "0" : "1" });
                #endregion
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        #endregion
        #region IPressureControllerDataReadable_AllData成员

        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            #region 常规
            string commandLineFormat = CpsString.OCONT;
            List<iResult> iResultList = new List<iResult>();
            string[] apartResultLine = new string[0];
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                // This query goes through base.Execute with an explicit iPolicy whose end-marker
                // array holds a NUL char. The other OCONT readers use the default Execute path
                // instead.
                iResult iResult = base.Execute(new iPolicy(1000, 200, 1, new char[] { '\0' }), ConST.RWMark.W, commandLineFormat + ":3");
                #endregion
                iResultList.Add(iResult);
                // Fields are read as follows: 0 and 1 are current pressure and unit, 2 and 3 are
                // electrical value and unit, 4 and 5 are target pressure and unit, 7 is the stable
                // flag, 8 the control mode and 11 the busy flag. Fields 6, 9 and 10 are not read,
                // and reading index 11 needs at least twelve parts.
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 17, 3, 14))
                {
                    bool isOk = true;
                    PressureControllerData_AllData allData = PressureControllerData_AllData.Empty;
                    Double dataValueTemp = Double.NaN;
                    // isOk gathers the numeric and unit results so every field is tried before the
                    // reply is judged. Only these parse results can reject the reply.
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[0], out dataValueTemp))
                        isOk = false;
                    Unit unitTemp = Unit.unknown;
                    if (!PressureUnit.TryParse(apartResultLine[1], out unitTemp))
                        isOk = false;
                    // The Pressure is built even when a part failed, with NaN or Unit.unknown. If
                    // isOk ends false, allData is not returned.
                    allData.CurrentPressure = new Pressure(dataValueTemp, unitTemp);

                    // The electrical unit is stored as raw text. Its value, field 2, is assigned
                    // only when it parses.
                    allData.ElectricalUnit = apartResultLine[3];

                    Double electricalTemp = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[2], out electricalTemp))
                        isOk = false;
                    else
                        allData.ElectricalValue = electricalTemp;
                    // dataValueTemp is reset to NaN before it is reused, so a failed target parse
                    // cannot leave the current-pressure number in place.
                    dataValueTemp = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[4], out dataValueTemp))
                        isOk = false;
                    Unit unitTemp2 = Unit.unknown;
                    if (!PressureUnit.TryParse(apartResultLine[5], out unitTemp2))
                        isOk = false;
                    allData.TargetPressure = new Pressure(dataValueTemp, unitTemp2);
                    // Unrecognised stable or mode flags become unknown instead of rejecting the
                    // reply.
                    if (apartResultLine[7] == "0")
                        allData.StableState = PressureStableState.DisStable;
                    else if (apartResultLine[7] == "1")
                        allData.StableState = PressureStableState.Stable;
                    else
                        allData.StableState = PressureStableState.unknown;
                    if (apartResultLine[8] == "0")
                        allData.ControlMode = PressureControlMode.Test;
                    else if (apartResultLine[8] == "1")
                        allData.ControlMode = PressureControlMode.Constant;
                    else
                        allData.ControlMode = PressureControlMode.unknown;
                    // IsError is set to false on every accepted reply; no reply field is consulted
                    // for it.
                    allData.IsError = false;
                    // "0" means idle. Both "1" and any other text mark the controller busy.
                    if (apartResultLine[11] == "0")
                        allData.IsBusy = false;
                    else if (apartResultLine[11] == "1")
                        allData.IsBusy = true;
                    else
                        allData.IsBusy = true;
                    // A Fault3001 here sends the same OCONT:3 query again on the next pass, until
                    // RetryCount is used up.
                    if (isOk)
                        return new iResponse<PressureControllerData_AllData>(iResultList, allData);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureControllerData_AllData>(iResultList, errorCode);
        }

        #endregion

        #region IMultipleStepPressureController成员

        public PressureRange PressureRange
        {
            // PressureRange.IsEmpty here names the static method of the type, not this property.
            // The range is fetched through GetPressureRange only while the cached value is empty
            // by that test. Once a non-empty range is stored it is never refreshed, even if the
            // device range changes.
            get
            {
                if (PressureRange.IsEmpty(_PressureRange))
                {
                    _PressureRange = GetPressureRange().Result;
                }
                return _PressureRange;
            }
        }
        /// <summary>
        /// Backing field for the PressureRange property. Its contents decide which step commands
        /// StepAddPressure and StepLessPressure choose.
        /// </summary>
        private PressureRange _PressureRange;

        public iResponse SetStepValue(double stepValue)
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string result = String.Empty;
            string commandLineFormat = CpsString.CPSTEP;
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                // R读取，W写入
                iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat,
                    new string[] { DataConverter.DoubleToICString(stepValue) });
                #endregion
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(iResultList, errorCode);
        }
        /// <summary>
        /// Picks the increase command from the range's upper limit and, for large ranges, the
        /// present pressure, all converted to kPa before comparing. Any successful reply returns at
        /// once.
        /// </summary>
        public iResponse StepAddPressure()
        {
            string commandLineFormat = string.Empty;
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // An upper limit below 6410 kPa uses CPADDM1 with full retries, and the current
            // pressure is not read. For example, a 1000 kPa range always takes this path.
            if (Pressure.ConvertTo(this.PressureRange.Upper, PressureUnit.Parse("kpa")).Value < 6410.0)
            {
                commandLineFormat = CpsString.CPADDM1;
                for (int i = 0; ; i++)
                {
                    iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                    iResultList.Add(iResult);
                    // 检查传输结果，此外判断显示结果是否为 OK
                    string result = string.Empty;
                    if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                    {
                        if (result.Contains("OK"))
                            return new iResponse(iResultList);
                        else
                            errorCode = iErrorCode.Fault3002;
                    }
                    if (i >= this.RetryCount)
                        break;
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            else
            {
                //如果超量程
                Pressure pressureNow = this.GetPressure().Result;
                // For ranges of 6410 kPa or more, the pressure is read once above and reused for
                // both tests below. At 6110 kPa or less, for example 6000 kPa, CPADDM1 is still
                // used with full retries.
                if (Pressure.ConvertTo(pressureNow, PressureUnit.Parse("kpa")).Value <= 6110.0)
                {
                    //短行程
                    commandLineFormat = CpsString.CPADDM1;
                    for (int i = 0; ; i++)
                    {
                        iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                        iResultList.Add(iResult);
                        // 检查传输结果，此外判断显示结果是否为 OK
                        string result = string.Empty;
                        if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                        {
                            if (result.Contains("OK"))
                                return new iResponse(iResultList);
                            else
                                errorCode = iErrorCode.Fault3002;
                        }
                        if (i >= this.RetryCount)
                            break;
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
                else
                {
                    //准确长/短 行程
                    if (Pressure.ConvertTo(pressureNow, PressureUnit.Parse("kpa")).Value < 6400.0)
                    {

                        // Above 6110 kPa but below 6400 kPa, for example 6200 kPa, CPADDM1 is sent
                        // once with no retry loop. A reply with "OK" returns immediately.
                        commandLineFormat = CpsString.CPADDM1;
                            iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                        iResultList.Add(iResult);
                        // 检查传输结果，此外判断显示结果是否为 OK
                        string result = string.Empty;
                        if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                        {
                            if (result.Contains("OK"))
                                return new iResponse(iResultList);
                            else
                                errorCode = iErrorCode.Fault3002;
                        }
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                        // After a pause, CPADDM2 is tried once, but only if the error code text
                        // contains "1022" or "1014", or the reply text is empty. Any other outcome
                        // skips the second command and falls to the shared error handling at the
                        // end.
                        if (errorCode.Code.IndexOf("1022") > -1 || errorCode.Code.IndexOf("1014") > -1 || string.IsNullOrEmpty(result))
                        {

                            commandLineFormat = CpsString.CPADDM2;
                            iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                            iResultList.Add(iResult);
                            // 检查传输结果，此外判断显示结果是否为 OK
                            result = string.Empty;
                            if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                            {
                                if (result.Contains("OK"))
                                    return new iResponse(iResultList);
                                else
                                    errorCode = iErrorCode.Fault3002;
                            }
                            System.Threading.Thread.Sleep(this.RetryTimeSpan);
                        }
                    }
                    else
                    {
                        //只选短行程
                        commandLineFormat = CpsString.CPADDM2;
                        // At 6400 kPa or above, only CPADDM2 is used, with full retries.
                        for (int i = 0; ; i++)
                        {
                            iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                            iResultList.Add(iResult);
                            // 检查传输结果，此外判断显示结果是否为 OK
                            string result = string.Empty;
                            if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                            {
                                if (result.Contains("OK"))
                                    return new iResponse(iResultList);
                                else
                                    errorCode = iErrorCode.Fault3002;
                            }
                            if (i >= this.RetryCount)
                                break;
                            System.Threading.Thread.Sleep(this.RetryTimeSpan);
                        }
                    }
                }
            }
            // Reached only when no attempt returned OK. The final code is passed through
            // InchingErrorCode.ParseBigSmallPiston, which the early success returns never reach.
            errorCode = InchingErrorCode.ParseBigSmallPiston(errorCode);
            return new iResponse(iResultList, errorCode);
        }
        public iResponse StepLessPressure()
        {
            string commandLineFormat = string.Empty;
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Mirrors StepAddPressure with its own limits. An upper limit below 6100 kPa uses
            // CPDECM1 with retries and reads no pressure; larger ranges branch on the current
            // pressure below.
            if (Pressure.ConvertTo(this.PressureRange.Upper, PressureUnit.Parse("kpa")).Value < 6100.0)
            {
                commandLineFormat = CpsString.CPDECM1;
                for (int i = 0; ; i++)
                {
                    iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                    iResultList.Add(iResult);
                    // 检查传输结果，此外判断显示结果是否为 OK
                    string result = string.Empty;
                    if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                    {
                        if (result.Contains("OK"))
                            return new iResponse(iResultList);
                        else
                            errorCode = iErrorCode.Fault3002;
                    }
                    if (i >= this.RetryCount)
                        break;
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
            }
            else
            {
                //如果超量程
                Pressure pressureNow = this.GetPressure().Result;
                // At 5800 kPa or less, CPDECM1 is used with full retries. For example, 5500 kPa
                // takes this path.
                if (Pressure.ConvertTo(pressureNow, PressureUnit.Parse("kpa")).Value <= 5800.0)
                {
                    //短行程
                    commandLineFormat = CpsString.CPDECM1;
                    for (int i = 0; ; i++)
                    {
                        iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                        iResultList.Add(iResult);
                        // 检查传输结果，此外判断显示结果是否为 OK
                        string result = string.Empty;
                        if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                        {
                            if (result.Contains("OK"))
                                return new iResponse(iResultList);
                            else
                                errorCode = iErrorCode.Fault3002;
                        }
                        if (i >= this.RetryCount)
                            break;
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                }
                else
                {
                    //准确长/短 行程
                    if (Pressure.ConvertTo(pressureNow, PressureUnit.Parse("kpa")).Value < 6100.0)
                    {

                        // Above 5800 kPa but below 6100 kPa, the order is the reverse of
                        // StepAddPressure's middle band. At 5900 kPa, CPDECM2 is tried once first
                        // and CPDECM1 is the fallback.
                        commandLineFormat = CpsString.CPDECM2;
                        iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                        iResultList.Add(iResult);
                        // 检查传输结果，此外判断显示结果是否为 OK
                        string result = string.Empty;
                        if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                        {
                            if (result.Contains("OK"))
                                return new iResponse(iResultList);
                            else
                                errorCode = iErrorCode.Fault3002;
                        }
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                        // The fallback triggers on the same condition as in StepAddPressure:
                        // "1022" or "1014" in the error code text, or empty reply text. Each
                        // command in this band is sent only once.
                        if (errorCode.Code.IndexOf("1022") > -1 || errorCode.Code.IndexOf("1014") > -1 || string.IsNullOrEmpty(result))
                        {

                            commandLineFormat = CpsString.CPDECM1;
                            iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                            iResultList.Add(iResult);
                            // 检查传输结果，此外判断显示结果是否为 OK
                            result = string.Empty;
                            if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                            {
                                if (result.Contains("OK"))
                                    return new iResponse(iResultList);
                                else
                                    errorCode = iErrorCode.Fault3002;
                            }
                            System.Threading.Thread.Sleep(this.RetryTimeSpan);

                        }
                    }
                    else
                    {
                        //只选短行程
                        commandLineFormat = CpsString.CPDECM2;
                        // At 6100 kPa or more, only CPDECM2 is used, with full retries.
                        for (int i = 0; ; i++)
                        {
                            iResult iResult = this.Execute(ConST.RWMark.W, commandLineFormat);
                            iResultList.Add(iResult);
                            // 检查传输结果，此外判断显示结果是否为 OK
                            string result = string.Empty;
                            if (AnalyseResult(out result, out errorCode, iResult, commandLineFormat, 4, 3))
                            {
                                if (result.Contains("OK"))
                                    return new iResponse(iResultList);
                                else
                                    errorCode = iErrorCode.Fault3002;
                            }
                            if (i >= this.RetryCount)
                                break;
                            System.Threading.Thread.Sleep(this.RetryTimeSpan);
                        }
                    }
                }
            }
            // As in StepAddPressure, only a failure reaches this mapping of the last error code.
            errorCode = InchingErrorCode.ParseBigSmallPiston(errorCode);
            return new iResponse(iResultList, errorCode);
        }
        #endregion

        #region CpsIPackGet接口
        public iResponse<String> GetCode()
        {
            // Delegates directly to GetSerialNumber. GetSN reads the serial through this method.
            return GetSerialNumber();
        }
        #endregion

       

        #region IMeasureItemSetable成员

        /// <summary>
        /// MCONE 参数设置
        /// </summary>
        /// <param name="item">转换量代码</param>
        /// <returns></returns>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                // The MCONE argument is item.ToString(), whereas Set24VState and the HART and
                // switch setters send an integer cast. The text sent therefore follows how
                // MeasureItem converts to a string.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}:{2}\0", '\u0081', "MCONE", item.ToString()));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                if (AnalyseResult(out result, out errorCode, iResult, CpsString.MCONE, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }

        #endregion

        #region I24VStateChangable 成员

        public iResponse Set24VState(Power24VState state)
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                // The state is formatted as its integer value, giving U+0081, ":W:O24V:", that
                // number and NUL. Open24V and Close24V only choose the state.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}:{2}\0",
                    '\u0081', "O24V", (int)state));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                // 检查传输结果，此外判断显示结果是否为 OK
                if (AnalyseResult(out result, out errorCode, iResult, CpsString.O24V, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }
        public iResponse Open24V()
        {
            return Set24VState(Power24VState.Open);
        }
        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Close);
        }
        #endregion

        #region IHartFunctionSetable 成员

        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                // HARTSW is sent with the item's integer value. result is declared inside the
                // loop, so each attempt starts from an empty string.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}:{2}\0", '\u0081',
                    CpsString.HARTSW, (int)item));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                string result = string.Empty;
                if (AnalyseResult(out result, out errorCode, iResult, CpsString.HARTSW, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }

        #endregion

        #region IHartFunctionValueReadable 成员

        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            HartFunctionValue hartFunctionValue = HartFunctionValue.Empty;
            #endregion

            #region 常规
            string commandLineFormat = CpsString.MVAL;
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:R:{1}\0", '\u0081', commandLineFormat));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                #endregion
                iResultList.Add(iResult);
                string[] apartResultLine;
                // MVAL is normally read in four parts: transmitter value, its unit, calibration
                // value, its unit. Only the two numbers are parsed, and both units are kept as
                // text.
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 8, 4, 4))
                {
                    Double dataValueTemp = Double.NaN;
                    Double dataValueTemp2 = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(apartResultLine[0], out dataValueTemp) &&
                        iAnalyzer.ICStringToDouble(apartResultLine[2], out dataValueTemp2))
                    {
                        hartFunctionValue.Transmitter = new ValueAndUnit(dataValueTemp, apartResultLine[1]);
                        hartFunctionValue.Calibration = new ValueAndUnit(dataValueTemp2, apartResultLine[3]);
                        return new iResponse<HartFunctionValue>(iResultList, hartFunctionValue);
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else if (errorCode == iErrorCode.Fault2001)
                {
                    //有时会出现5部分
                    if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 7, 4, 3))
                    {
                        // This path runs when the four-part analysis fails with Fault2001. The
                        // same reply is analysed again into three parts, where the middle part
                        // holds the transmitter unit and the calibration value together.
                        apartResultLine[1] = apartResultLine[1].Trim();
                        // Repeated replacing collapses runs of spaces so Split(' ') yields only
                        // words. For example, " kPa   100.0 " trims to "kPa   100.0", collapses to
                        // "kPa 100.0" and splits into "kPa" and "100.0".
                        while (apartResultLine[1].Contains("  "))
                            apartResultLine[1] = apartResultLine[1].Replace("  ", " ");
                        string[] temp = apartResultLine[1].Split(' ');
                        // Fewer than two words gives Fault3001. Words beyond the second are
                        // ignored.
                        if (temp.Length < 2)
                            errorCode = iErrorCode.Fault3001;
                        else
                        {
                            // The pieces are reordered into the normal four-part layout, so the
                            // same numeric parsing and field assignment apply.
                            string[] values = new string[] { apartResultLine[0], temp[0], temp[1], apartResultLine[2] };
                            Double dataValueTemp = Double.NaN;
                            Double dataValueTemp2 = Double.NaN;
                            if (iAnalyzer.ICStringToDouble(values[0], out dataValueTemp) &&
                                iAnalyzer.ICStringToDouble(values[2], out dataValueTemp2))
                            {
                                hartFunctionValue.Transmitter = new ValueAndUnit(dataValueTemp, values[1]);
                                hartFunctionValue.Calibration = new ValueAndUnit(dataValueTemp2, values[3]);
                                return new iResponse<HartFunctionValue>(iResultList, hartFunctionValue);
                            }
                            else
                                errorCode = iErrorCode.Fault3001;
                        }
                    }

                }
                #region 常规
                    // Every failure path reaches this check, including a first analysis that
                    // failed with a code other than Fault2001, which gets no second analysis.
                    if (i >= this.RetryCount)
                        break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse<HartFunctionValue>(iResultList, errorCode);
        }

        #endregion

        #region ISwitchTriggerable 成员

        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                // MSWI is sent with the work type's integer value, and success again requires "OK"
                // in the reply.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}:{2}\0", '\u0081',
                    CpsString.MSWI, (int)type));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                string result = string.Empty;
                if (AnalyseResult(out result, out errorCode, iResult, CpsString.MSWI, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }

        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            SwitchTriggerValue switchTriggerValue = SwitchTriggerValue.Empty;
            #endregion

            #region 常规
            string commandLineFormat = CpsString.RSWI;
            #endregion
            for (int i = 0; ; i++)
            {
                #region 常规
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:R:{1}\0", '\u0081', commandLineFormat));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                #endregion
                iResultList.Add(iResult);
                string[] apartResultLine;
                // RSWI is read as pressure value, pressure unit, switch state and trigger flag.
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 7, 3, 4))
                {
                    // analysedCode keeps the code from the successful analysis. Any field that
                    // fails overwrites errorCode, so a mismatch at the end rejects the reply and
                    // the loop tries again.
                    iErrorCode analysedCode = errorCode;
                    Double dataValueTemp = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(apartResultLine[0], out dataValueTemp) &&
                        PressureUnit.IsUnit(apartResultLine[1]))
                    {
                        // Unit.Parse is used here, after PressureUnit.IsUnit has already vetted
                        // the text.
                        switchTriggerValue.PressureValue = new Pressure(dataValueTemp, Unit.Parse(apartResultLine[1]));
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                    // "0" means Close and "1" Open; any other text gives Fault2003. All three
                    // checks run even after one fails, so the last failing field decides the
                    // reported code.
                    if (apartResultLine[2].Equals("0"))
                        switchTriggerValue.SwitchState = OpenCloseState.Close;
                    else if (apartResultLine[2].Equals("1"))
                        switchTriggerValue.SwitchState = OpenCloseState.Open;
                    else
                        errorCode = iErrorCode.Fault2003;
                    if (apartResultLine[3].Equals("0"))
                        switchTriggerValue.IsTrigger = false;
                    else if (apartResultLine[3].Equals("1"))
                        switchTriggerValue.IsTrigger = true;
                    else
                        errorCode = iErrorCode.Fault2003;
                    if (errorCode == analysedCode)
                        return new iResponse<SwitchTriggerValue>(iResultList, switchTriggerValue);

                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse<SwitchTriggerValue>(iResultList, errorCode);
        }

        public iResponse UnlockSwitchTriggerState()
        {
            #region 常规
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            #endregion
            // The same literal names the command in the frame and is passed to AnalyseResult to
            // match the reply. The frame carries no argument.
            string clearMark = "MSTIO";

            for (int i = 0; ; i++)
            {
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:{1}\0", '\u0081',
                    clearMark));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                string result = string.Empty;
                if (AnalyseResult(out result, out errorCode, iResult, clearMark, 4, 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(iResultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                #region 常规
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
                #endregion
            }
            return new iResponse(iResultList, errorCode);
        }
        #endregion

        #region 标准器信息
        public iResponse<string> GetStandardDeviceType()
        {
            #region 常规
            string commandLineFormat = CpsString.OTYPE;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                // Sends the OTYPE read as a hand-built binary frame. It is otherwise handled
                // exactly like GetDevType.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\u0081', commandLineFormat));
                iResult tempIResult = base.Execute(new iBinaryCommand(command));
                tempIResultList.Add(tempIResult);
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 4, 3))
                {
                    return new iResponse<String>(tempIResultList, result);
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // After all attempts fail, the response is built from the result text and the last
            // errorCode.
            return new iResponse<String>(tempIResultList, errorCode, result);
        }
        public iResponse<string> GetStandardDeviceNumber()
        {
            #region 常规
            string commandLineFormat = CpsString.OCODE;
            List<iResult> tempIResultList = new List<iResult>();
            string result = String.Empty;
            iErrorCode errorCode = new iErrorCode();
            #endregion
            for (int i = 0; ; i++)
            {
                // Sends the OCODE read as a binary frame, matching GetSerialNumber in parsing and
                // retries.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\u0081', commandLineFormat));
                iResult tempIResult = base.Execute(new iBinaryCommand(command));
                tempIResultList.Add(tempIResult);
                if (AnalyseResult(out result, out errorCode, tempIResult, commandLineFormat, 4, 3))
                {
                    return new iResponse<String>(tempIResultList, result);
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // As in GetStandardDeviceType, the final response carries the result text together
            // with errorCode.
            return new iResponse<String>(tempIResultList, errorCode, result);
        }
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            string commandLineFormat = CpsString.ORAN;
            List<iResult> iResultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            for (int i = 0; ; i++)
            {
                // Builds the same ORAN frame and parses it the same way as GetPressureRange. The
                // result is not stored in the PressureRange cache.
                byte[] command = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\u0081', commandLineFormat));
                iResult iResult = base.Execute(new iBinaryCommand(command));
                iResultList.Add(iResult);
                string[] apartResultLine;
                if (AnalyseResult(out apartResultLine, out errorCode, iResult, commandLineFormat, 6, 3, 3))
                {
                    bool isOk = true;
                    double valueMin = Double.NaN;
                    double valueMax = Double.NaN;
                    // Lower and upper limits must both parse and the unit must be known. Otherwise
                    // Fault3001 is set and the request is repeated.
                    if (!iAnalyzer.ICStringToDouble(apartResultLine[0], out valueMin) || !iAnalyzer.ICStringToDouble(apartResultLine[1], out valueMax))
                        isOk = false;
                    if (!PressureUnit.IsUnit(apartResultLine[2]))
                        isOk = false;
                    if (isOk)
                        return new iResponse<PressureRange>(iResultList, new PressureRange(valueMin, valueMax, PressureUnit.Parse(apartResultLine[2])));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                if (i >= this.RetryCount)
                    break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(iResultList, errorCode);
        }
        #endregion
    }
}
