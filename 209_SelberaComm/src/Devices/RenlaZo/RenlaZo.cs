/*
 * Drives a pressure controller over the ConST text protocol. Each device query or setting is a
 * method that returns an iResponse carrying every raw exchange together with either a parsed value
 * or an error code. Nearly every method runs the same loop: build a command, run it, hand the
 * reply to AnalyseResult to pick out fields, parse them, and on any failure sleep RetryTimeSpan
 * and try again until RetryCount is exceeded. A command is built either through Execute with a
 * read/write mark or as a NUL-terminated ISO-8859-1 byte frame wrapped in iBinaryCommand. The
 * OCONT readers all send the same OCONT:3 request and differ only in which reply fields they keep,
 * so GetPressureControllerData_AllData gets them all in one exchange. Wrappers such as
 * LockKeyboard, Open24V or IsPressureStable delegate to another method here, and GetName and GetSN
 * also store what they read into Name and SN.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Domain.DataProcessing;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Device.RenlaZo.Data;
using Selbera.Comm.Devices.RenlaZo.Data;
using HartFunctionValue = Selbera.Comm.Data.ValsaRel.HartFunctionValue;
using SwitchTriggerValue = Selbera.Comm.Data.ValsaRel.SwitchTriggerValue;
using UnitIDConverter = Selbera.Comm.Data.ValsaRel.UnitIDConverter;

namespace Selbera.Comm.Devices.RenlaZo
{
    /// <summary>
    /// RenlaZo
    /// </summary>
    [Serializable]
    public class RenlaZo : ConSTBaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IResettable,
                                          IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable, IPressureZeroable, IPressureSetValueModifiable,
                                          IPressureStableStateReadable, IPressureControlModeModifiable, IMeasureValueReadable_mV, IKeyboardLockable, IPressureControllerDataReadable_AllData,
                                          IMeasureValueReadable, I24VStateChangable, IMeasureValueReadable_Switch, IStepPressureController
    {
        #region Constructors

        /// <summary>
        /// Every constructor hands its transport arguments to the base class and then runs
        /// ConstructDefaultInfo, so the name, address style and text encoding are set the same way
        /// whatever the transport is.
        /// </summary>
        public RenlaZo(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public RenlaZo(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public RenlaZo(String serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Unlike the other serial constructor, this one supplies its own settings: the flags
        /// false, false, true, then 38400 baud, 8 data bits, one stop bit and no parity.
        /// ConstructDefaultInfo then registers a separate default set with 4800 baud and two stop
        /// bits, so the port opened here and the registered defaults are not the same.
        /// </summary>
        public RenlaZo(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 38400, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public RenlaZo(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public RenlaZo(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs last in each constructor, after the base constructor has set up CommInstance, which
        /// this method reads and changes.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers the default serial settings for this device type: 4800 baud, 8 data bits,
            // two stop bits and no parity, with the flags false, false, true.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 4800, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None));
            Name = "RenlaZo";
            IsOneCharAddress = true;
            CommInstance.Settings.Encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
            // The encoding was changed on the Settings object in place; passing it back to
            // SetCommSettings is what hands the changed settings to CommInstance.
            CommInstance.SetCommSettings(CommInstance.Settings);
        }

        #endregion

        #region Methods
        #region IVersionReadable 成员
        /// <summary>
        /// 获取设备版本信息
        /// </summary>
        /// <returns>设备版本信息</returns>
        public iResponse<iVersion> GetiVersion()
        {
            // OVER is the version query; GetVersion sends the same command but returns the text
            // without parsing it.
            string selveno = "OVER";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            // Retry scheme used by nearly every method in this class. A failed attempt increments
            // retryCount, and the loop exits once retryCount exceeds RetryCount. With RetryCount =
            // 2 there are three attempts and two RetryTimeSpan sleeps in between. Every attempt's
            // iResult is kept in resultList, so the caller sees all exchanges, not just the last
            // one.
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Read, selveno);
                resultList.Add(result);
                // The 4, 3 arguments are the layout used by every single-field reply in this
                // class, including the OK acknowledgements of the write commands. When
                // AnalyseResult returns false, err says why and the attempt counts as failed.
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    iVersion version = iAnalyzer.SELVENOVersionToiVersion(content);
                    // A version whose prefix lacks the model marker is returned at once with
                    // Fault3001 and the parsed version, without retrying, because the reply itself
                    // parsed; only AnalyseResult failures lead to another attempt.
                    if (isRenlaZo(version.Prefix))
                        return new iResponse<iVersion>(resultList, version);
                    else
                        return new iResponse<iVersion>(resultList, iErrorCode.Fault3001, version);
                }
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // Reached only after the last attempt has failed; err then holds the failure of that
            // final attempt, not of the earlier ones.
            return new iResponse<iVersion>(resultList, err, iVersion.Empty);
        }
        #endregion

        #region IVersionStringReadable 成员
        /// <summary>
        /// 获取设备版本信息
        /// </summary>
        /// <returns>设备版本字符串</returns>
        public iResponse<string> GetVersion()
        {
            string selveno = "OVER";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Read, selveno);
                resultList.Add(result);
                // Returns the raw version text with no model check; IsExist runs that check on
                // this text itself.
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                    return new iResponse<string>(resultList, content);
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // On failure, content holds whatever the final AnalyseResult call assigned to its out
            // parameter, so callers should test IsCorrect rather than the text.
            return new iResponse<string>(resultList, err, content);
        }
        #endregion

        #region IDevTypeModifiable 成员

        /// <summary>
        /// 获取设备型号信息
        /// </summary>
        /// <returns>设备型号</returns>
        public iResponse<string> GetDevType()
        {
            // OTYPE is read through the base Execute framing; GetStandardDeviceType sends the same
            // query as a hand-built frame with its own lead character.
            string selveno = "OTYPE";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Read, selveno);
                resultList.Add(result);
                // On success the model text is returned as is; GetName also copies it into Name.
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                    return new iResponse<string>(resultList, content);
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<string>(resultList, err, content);
        }

        /// <summary>
        /// 设置设备类型
        /// </summary>
        /// <param name="type">设备类型</param>
        /// <returns>执行结果</returns>
        [Obsolete("RenlaZo不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            // Marked Obsolete with error set to true, so any call in source fails to compile. The
            // body returns a default iResponse without contacting the device; the member is kept
            // because IDevTypeModifiable requires it.
            return new iResponse();
        }

        #endregion

        #region ISerialNumberModifiable 成员
        /// <summary>
        /// 获取设备编号
        /// </summary>
        /// <returns>设备编号</returns>
        public iResponse<string> GetSerialNumber()
        {
            // OCODE is also reached through GetCode, and through GetSN, which stores the result in
            // SN.
            string selveno = "OCODE";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Read, selveno);
                resultList.Add(result);
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                    return new iResponse<string>(resultList, content);
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<string>(resultList, err, content);
        }

        /// <summary>
        /// 设置设备编号信息
        /// </summary>
        /// <param name="code">编号信息</param>
        /// <returns>执行结果</returns>
        [Obsolete("RenlaZo不可设置设备编号", true)]
        public iResponse SetSerialNumber(string code)
        {
            // Same pattern as SetDevType: calling it is a compile error, and the body returns a
            // default iResponse without sending anything.
            return new iResponse();
        }

        #endregion

        #region IResettable 成员
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse Reset()
        {
            // CPINIT is sent with the write mark and a single empty argument.
            string selveno = "CPINIT";
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Write, selveno, new string[] { string.Empty });
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    // A reply that parses still fails unless its text contains OK. Fault3002 then
                    // replaces err, which tells this case apart from a failure inside
                    // AnalyseResult, and the command is sent again.
                    if (content.Contains("OK")) return new iResponse(resultList);
                    else err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }
        #endregion

        #region IPressureMeasurementReadable 成员
        /// <summary>
        /// 获取当前压力计量值
        /// 单位以返回值为准
        /// </summary>
        /// <returns>当前压力计量值</returns>
        public iResponse<Pressure> GetPressure()
        {
            // MPV reply is read as two fields: the measured value, then its unit text.
            string selveno = "MPV";
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Read, selveno);
                resultList.Add(result);
                string[] contents = new string[] { };
                // Both fields must parse or the attempt fails with Fault3001 and is retried. For
                // example, contents {"12.5", "kPa"} yields a Pressure of 12.5 in the parsed unit,
                // provided PressureUnit.IsUnit accepts the text.
                if (AnalyseResult(out contents, out err, result, selveno, 5, 3, 2))
                {
                    double pressureValue = double.NaN;
                    if (iAnalyzer.ICStringToDouble(contents[0], out pressureValue))
                    {
                        if (PressureUnit.IsUnit(contents[1]))
                            return new iResponse<Pressure>(resultList, new Pressure(pressureValue, PressureUnit.Parse(contents[1])));
                        else
                            err = iErrorCode.Fault3001;
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // No value is passed on failure, so Result falls back to whatever the generic
            // iResponse gives by default.
            return new iResponse<Pressure>(resultList, err);
        }

        #endregion

        #region IPressureRangeReadable 成员

        /// <summary>
        /// 获取压力量程
        /// 单位以返回值为准
        /// </summary>
        /// <returns>压力量程</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            string selveno = "ORAN";
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN\0", '\u00ff'));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                string[] contents = new string[] { };
                // Reply is read as three fields: minimum, maximum and unit. Any field that does
                // not parse clears isCorrect. A reply such as {"0", "abc", "kPa"} therefore ends
                // in Fault3001 and the query is repeated.
                if (AnalyseResult(out contents, out err, result, selveno, 6, 3, 3))
                {
                    bool isCorrect = true;
                    double minValue = double.NaN;
                    double maxValue = double.NaN;
                    // The || short-circuits, so when the minimum fails to parse the maximum is not
                    // parsed at all; either way isCorrect ends false.
                    if (!iAnalyzer.ICStringToDouble(contents[0], out minValue) || !iAnalyzer.ICStringToDouble(contents[1], out maxValue))
                        isCorrect = false;
                    if (!PressureUnit.IsUnit(contents[2]))
                        isCorrect = false;
                    if (isCorrect)
                    {
                        return new iResponse<PressureRange>(resultList, new PressureRange(minValue, maxValue, PressureUnit.Parse(contents[2])));
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<PressureRange>(resultList, err);
        }

        /// <summary>
        /// 获取压力控制范围
        /// </summary>
        /// <returns>压力控制范围</returns>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            string selveno = "ORAN";
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // Parses the same ORAN reply as GetPressureRange. The only difference is the
                // transport: the request goes through Execute with the read mark instead of a
                // hand-built frame.
                var result = Execute(RWMark.Read, selveno);
                resultList.Add(result);
                string[] contents = new string[] { };
                if (AnalyseResult(out contents, out err, result, selveno, 6, 3, 3))
                {
                    bool isCorrect = true;
                    double minValue = double.NaN;
                    double maxValue = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(contents[0], out minValue) || !iAnalyzer.ICStringToDouble(contents[1], out maxValue))
                        isCorrect = false;
                    if (!PressureUnit.IsUnit(contents[2]))
                        isCorrect = false;
                    if (isCorrect)
                    {
                        return new iResponse<PressureRange>(resultList, new PressureRange(minValue, maxValue, PressureUnit.Parse(contents[2])));
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<PressureRange>(resultList, err);
        }

        #endregion

        #region IPressureUnitModifiable 成员
        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <returns>压力单位</returns>
        public iResponse<Unit> GetPressureUnit()
        {
            string selveno = "OCONT";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // OCONT:3 is sent with the write mark even though this method only reads. The same
                // request feeds every OCONT reader in this class, and each one keeps different
                // reply fields.
                var result = Execute(RWMark.Write, selveno + ":3");
                resultList.Add(result);
                // Takes the single field at position 4 of a 13-field reply. Going by
                // GetPressureControllerData_AllData, this is the unit that follows the current
                // pressure value at position 3.
                if (AnalyseResult(out content, out err, result, selveno, 13, 4))
                {
                    if (PressureUnit.IsUnit(content))
                    {
                        return new iResponse<Unit>(resultList, PressureUnit.Parse(content));
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // PressureUnit.unknown goes out with the error, so callers always get a Unit value but
            // must check IsCorrect before trusting it.
            return new iResponse<Unit>(resultList, err, PressureUnit.unknown);
        }

        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit">压力单位</param>
        /// <returns>执行结果</returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            string strUnit = string.Empty;
            // Units without an entry in UnitIDConverter.UnitStringDictionary are refused with
            // Fault4000 before anything is sent, and the returned resultList is empty.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                strUnit = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(resultList, iErrorCode.Fault4000);


            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format(
                    "{0}:W:OUNIT:{1}:\0", '\u0081', strUnit));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                if (AnalyseResult(out content, out err, result, "OUNIT", 4, 3))
                {
                    // Success requires OK in the acknowledgement; any other parsed text becomes
                    // Fault3002 and the unit is sent again.
                    if (content.Contains("OK")) return new iResponse(resultList);
                    else err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        #endregion

        #region IPressureZeroable 成员

        /// <summary>
        /// 压力值清零
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse PressureZero()
        {
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // OZERO carries no argument; the frame is only the lead char, the W mark, the
                // command and a NUL.
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format(
                    "{0}:W:OZERO\0", '\u0081'));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                if (AnalyseResult(out content, out err, result, "OZERO", 4, 3))
                {
                    // Only a reply containing OK counts as zeroed; anything else is retried under
                    // Fault3002.
                    if (content.Contains("OK")) return new iResponse(resultList);
                    else err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        #endregion

        #region IPressureSetValueModifiable 成员
        /// <summary>
        /// 获取当前范围内设置压力值
        /// </summary>
        /// <returns>当前范围内设置压力值</returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            string selveno = "OCONT";
            var resultList = new List<iResult>();
            string[] contents = new string[] { };
            iErrorCode err = new iErrorCode();
            // resultP is assigned only just before the successful return, so the failure path
            // returns a default Pressure.
            Pressure resultP = new Pressure();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Write, selveno + ":3");
                resultList.Add(result);
                // Reads two fields from position 7: the target value and its unit. These match
                // contents[4] and contents[5] of GetPressureControllerData_AllData.
                if (AnalyseResult(out contents, out err, result, selveno, 13, 7, 2))
                {
                    double pressureValue = double.NaN;
                    if (iAnalyzer.ICStringToDouble(contents[0], out pressureValue))
                    {
                        if (PressureUnit.IsUnit(contents[1]))
                        {
                            resultP = new Pressure(pressureValue, PressureUnit.Parse(contents[1]));
                            return new iResponse<Pressure>(resultList, resultP);
                        }
                        else
                            err = iErrorCode.Fault3001;
                    }
                    else
                        err = iErrorCode.Fault3001;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<Pressure>(resultList, err, resultP);
        }

        /// <summary>
        /// 设置当前范围内设置压力值
        /// </summary>
        /// <param name="p">当前范围内设置压力值</param>
        /// <returns>执行结果</returns>
        public iResponse SetTargetPressure(Pressure p)
        {
            string selveno = "CSV";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            string strUnit = string.Empty;
            // The unit is looked up before any traffic; an unmapped unit fails with Fault4000 and
            // nothing is sent.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(p.Unit))
                strUnit = UnitIDConverter.UnitStringDictionary[p.Unit];
            else
                return new iResponse(resultList, iErrorCode.Fault4000);



            int retryCount = 0;
            do
            {
                // Value and unit go inline in the command text. A value formatted by
                // DoubleToICString as 100, with a unit mapped to U, gives CSV:100:U.
                var result = Execute(RWMark.Write, selveno + ":" + DataConverter.DoubleToICString(p.Value) + ":" + strUnit);
                resultList.Add(result);
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK")) return new iResponse(resultList);
                    else err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }
        #endregion

        #region IPressureStableStateReadable Members

        /// <summary>
        /// 获取压力值稳定状态
        /// </summary>
        /// <returns>压力值稳定状态</returns>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            string selveno = "OCONT";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Write, selveno + ":3");
                resultList.Add(result);
                // Reads the single field at position 10 of the 13-field OCONT reply.
                if (AnalyseResult(out content, out err, result, selveno, 13, 10))
                {
                    // Only "0" (Unstable) and "1" (Stable) are accepted; any other text counts as
                    // a malformed reply with Fault3001 and leads to a retry.
                    switch (content)
                    {
                        case "0": return new iResponse<PressureStableState>(resultList, PressureStableState.Unstable);
                        case "1": return new iResponse<PressureStableState>(resultList, PressureStableState.Stable);
                        default: err = iErrorCode.Fault3001; break;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // On failure the state is the enum value cast from -1, so callers must check IsCorrect
            // before using Result.
            return new iResponse<PressureStableState>(resultList, err, (PressureStableState)(-1));
        }

        /// <summary>
        /// 判断压力值是否稳定
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse IsPressureStable()
        {
            // Turns the state into pass or fail. A successful read of Unstable is still reported
            // as Fault3003, while a failed read passes on its own error code; both carry
            // result.Content with the raw exchanges.
            var result = GetPressureStableState();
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
        /// 获取压力控制方式 
        /// </summary>
        /// <returns>压力控制方式</returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            string selveno = "OCONT";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Write, selveno + ":3");
                resultList.Add(result);
                // Position 11 of the reply: "0" maps to Measurement and "1" to Control.
                if (AnalyseResult(out content, out err, result, selveno, 13, 11))
                {
                    switch (content)
                    {
                        case "0": return new iResponse<PressureControlMode>(resultList, PressureControlMode.Measurement);
                        case "1": return new iResponse<PressureControlMode>(resultList, PressureControlMode.Control);
                        default: err = iErrorCode.Fault3001; break;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // The failure value is the enum cast from -1, as in GetPressureStableState.
            return new iResponse<PressureControlMode>(resultList, err, (PressureControlMode)(-1));
        }

        /// <summary>
        /// 设置压力控制模式 
        /// </summary>
        /// <param name="mode">控制方式</param>
        /// <returns>执行结果</returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            string selveno = "CSTDY";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // Sends the enum's integer value. This relies on the numeric values of
                // PressureControlMode matching the "0" and "1" codes that GetPressureControlMode
                // maps back.
                var result = Execute(RWMark.Write, selveno + ":" + ((int)mode).ToString());
                resultList.Add(result);
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK")) return new iResponse(resultList);
                    else err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        /// <summary>
        /// 切换到压力控制功能 
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse ChangeToPressureControl()
        {
            // Both wrappers pass through the success or error of SetPressureControlMode unchanged.
            return SetPressureControlMode(PressureControlMode.Control);
        }

        /// <summary>
        /// 切换到压力测量功能 
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse ChangeToPressureMeasure()
        {
            return SetPressureControlMode(PressureControlMode.Measurement);
        }

        #endregion
        #region IMeasureValueReadable_mV 成员

        /// <summary>
        /// 获取当前计量值,单位mV
        /// </summary>
        /// <returns>当前计量值</returns>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            string selveno = "OCONT";
            var resultList = new List<iResult>();
            string[] contents = new string[] { };
            iErrorCode err = new iErrorCode();
            Voltage resultV = new Voltage();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Write, selveno + ":3");
                resultList.Add(result);
                // Reads two fields from position 5, the electrical value and its unit, and
                // converts the result to millivolts. For example, 0.5 with a unit that VoltageUnit
                // parses as volts is returned as 500 mV.
                if (AnalyseResult(out contents, out err, result, selveno, 13, 5, 2))
                {
                    double vol = double.NaN;
                    if (iAnalyzer.ICStringToDouble(contents[0], out vol))
                    {
                        if (VoltageUnit.IsUnit(contents[1]))
                        {
                            resultV = new Voltage(vol, VoltageUnit.Parse(contents[1]));
                            return new iResponse<Voltage>(resultList, resultV.ToUnit(VoltageUnit.mV));
                        }
                        else
                            err = iErrorCode.Fault3001;
                    }
                    else
                        err = iErrorCode.Fault3001;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // resultV is assigned only on success, so this path returns a default Voltage next to
            // the error.
            return new iResponse<Voltage>(resultList, err, resultV);
        }
        #endregion
        #region IMeasureValueReadable 成员
        /// <summary>
        /// 获取当前计量值和对应的单位
        /// </summary>
        /// <returns>当前计量值和对应的单位</returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            string selveno = "OCONT";
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                var result = Execute(RWMark.Write, selveno + ":3");
                resultList.Add(result);
                string[] contents = new string[] { };
                // Reads the same two fields as GetMeasureValue_mV but keeps the unit text without
                // checking it. Non-voltage units, such as the SW text that GetMeasureValue_Switch
                // looks for, therefore also pass.
                if (AnalyseResult(out contents, out err, result, selveno, 13, 5, 2))
                {
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(contents[0], out value))
                        return new iResponse<ValueAndUnit>(resultList, new ValueAndUnit(value, contents[1]));
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<ValueAndUnit>(resultList, err);
        }
        #endregion

        #region IMeasureValueReadable_Switch 成员

        /// <summary>
        /// 获取当前计量值(开关模块)
        /// </summary>
        /// <returns>当前计量值</returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Has no retry loop of its own; the retries happen inside GetMeasureValue.
            var result = GetMeasureValue();
            if (!result.IsCorrect) return new iResponse<OpenCloseState>(result.Content, result.ErrorCode);
            // The unit must be exactly "SW" (case-sensitive). Value 0 means Close and 1 means
            // Open; the comparison is exact, so a value such as 0.5 gives Fault3001.
            if (result.Result.Unit != "SW") return new iResponse<OpenCloseState>(result.Content, iErrorCode.Fault3001);
            if (result.Result.Value == 0) return new iResponse<OpenCloseState>(result.Content, OpenCloseState.Close);
            else if (result.Result.Value == 1) return new iResponse<OpenCloseState>(result.Content, OpenCloseState.Open);
            else return new iResponse<OpenCloseState>(result.Content, iErrorCode.Fault3001);
        }

        #endregion

        #region IKeyboardLockable 成员
        /// <summary>
        /// 设置键盘状态
        /// </summary>
        /// <param name="state">键盘状态</param>
        /// <returns>执行结果</returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string selveno = "OLOCK";
            int retryCount = 0;
            do
            {
                // Open is sent as "0" and every other state as "1", so LockKeyboard, which passes
                // Close, sends OLOCK with 1.
                var result = Execute(RWMark.Write, selveno, new string[] { state == OpenCloseState.Open ? "0" : "1" });
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    // The acknowledgement must contain OK; otherwise Fault3002 is recorded and the
                    // lock command is repeated.
                    if (content.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        /// <summary>
        /// 锁定键盘
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// 解锁键盘
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }
        #endregion

        #region IPressureControllerDataReadable_AllData 成员
        /// <summary>
        /// 获取压力控制器对象数据
        /// </summary>
        /// <returns>压力控制器对象数据</returns>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            string selveno = "OCONT";
            var resultList = new List<iResult>();
            string[] contents = new string[] { };
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // Unlike the other OCONT readers, this one hands Execute an explicit iPolicy for
                // the exchange.
                var result = Execute(
                    new iPolicy(1000, 200, 1, new char[1]), RWMark.Write, selveno + ":3");
                resultList.Add(result);
                // Reads ten fields from position 3, so contents[i] is reply field i + 3. Thus
                // contents[7] is field 10, the one GetPressureStableState reads, and contents[8]
                // is field 11, the one GetPressureControlMode reads.
                if (AnalyseResult(out contents, out err, result, selveno, 13, 3, 10))
                {
                    // isCorrect collects failures only from the numeric and unit fields. The
                    // state, mode and busy fields never clear it, so an unexpected code there
                    // still returns data, with the enum cast from -1 or busy set to true.
                    bool isCorrect = true;
                    PressureControllerData_AllData data = PressureControllerData_AllData.Empty;

                    #region 获取当前压力值，并且判断单位是否符合
                    double pressureValue = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(contents[0], out pressureValue))
                        isCorrect = false;

                    Unit unit = Unit.unknown;
                    // A unit that fails to parse still builds the Pressure with whatever TryParse
                    // left in unit. Because isCorrect is cleared, that data is discarded and the
                    // whole read is retried.
                    if (!PressureUnit.TryParse(contents[1], out unit))
                        isCorrect = false;

                    data.CurrentPressure = new Pressure(pressureValue, unit);
                    #endregion

                    #region 获取电气值，并且判断单位是否符合
                    // The electrical unit text is stored without validation.
                    data.ElectricalUnit = contents[3];
                    double electricalValue = double.NaN;
                    // ElectricalValue is set only when its number parses; otherwise it keeps the
                    // Empty default and isCorrect is cleared.
                    if (!iAnalyzer.ICStringToDouble(contents[2], out electricalValue))
                        isCorrect = false;
                    else
                        data.ElectricalValue = electricalValue;
                    #endregion

                    #region 获取目标压力值，并且判断是否正确
                    double targetPressureValue = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(contents[4], out targetPressureValue))
                        isCorrect = false;
                    Unit targetUnit = Unit.unknown;
                    if (!PressureUnit.TryParse(contents[5], out targetUnit))
                        isCorrect = false;
                    data.TargetPressure = new Pressure(targetPressureValue, targetUnit);
                    #endregion

                    #region 压力稳定状态
                    if (contents[7] == "0")
                        data.StableState = PressureStableState.Unstable;
                    else if (contents[7] == "1")
                        data.StableState = PressureStableState.Stable;
                    else
                        data.StableState = (PressureStableState)(-1);
                    #endregion
                    #region 控制方式
                    if (contents[8] == "0")
                        data.ControlMode = PressureControlMode.Measurement;
                    else if (contents[8] == "1")
                        data.ControlMode = PressureControlMode.Control;
                    else
                        data.ControlMode = (PressureControlMode)(-1);
                    #endregion

                    #region 当前状态是报警
                    // IsError is always false here; no reply field sets it.
                    data.IsError = false;
                    #endregion
                    #region 忙闲状态
                    // Only "0" means not busy; "1" and any other text are both treated as busy.
                    if (contents[9] == "0")
                        data.IsBusy = false;
                    else if (contents[9] == "1")
                        data.IsBusy = true;
                    else
                        data.IsBusy = true;
                    #endregion
                    // All values are taken from one reply, so they describe the same moment,
                    // unlike separate calls to the single-field readers.
                    if (isCorrect)
                        return new iResponse<PressureControllerData_AllData>(resultList, data);
                    else
                        err = iErrorCode.Fault3001;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<PressureControllerData_AllData>(resultList, err);
        }
        #endregion

        /// <summary>
        /// 压力范围
        /// </summary>
        public PressureRange PressureRange
        {
            get
            {
                // Lazily fetched: an access while _PressureRange counts as empty sends the ORAN
                // query. Once a non-empty range is stored it is never refreshed in this class, so
                // later range changes on the device are not seen through this property.
                if (PressureRange.IsEmpty(_PressureRange))
                {
                    // Takes Result even when the read failed. The error does not reach the caller
                    // of this property, and if the stored range is still empty the next access
                    // queries the device again.
                    _PressureRange = GetPressureRange().Result;
                }
                return _PressureRange;
            }
        }
        /// <summary>
        /// Backing field for PressureRange; only the getter above assigns it.
        /// </summary>
        private PressureRange _PressureRange;


        /// <summary>
        /// 设置阶跃值
        /// </summary>
        /// <param name="stepValue">阶跃值</param>
        /// <returns>执行结果</returns>
        public iResponse SetStepValue(double stepValue)
        {
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string selveno = "CPSTEP";
            int retryCount = 0;
            do
            {
                // CPSTEP is sent with the step formatted by DataConverter.DoubleToICString as its
                // only argument.
                var result = Execute(RWMark.Write, selveno, new string[] { DataConverter.DoubleToICString(stepValue) });
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        /// <summary>
        /// 阶跃加压
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse StepAddPressure()
        {
            string selveno = string.Empty;
            selveno = "CPADD";

            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // CPADD carries no argument and is acknowledged with the usual single-field OK
                // reply.
                var result = Execute(RWMark.Write, selveno);
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // Only the failure path runs the last err through InchingErrorCode.ParseOnePiston
            // before returning it; successes return early and skip it.
            err = InchingErrorCode.ParseOnePiston(err);
            return new iResponse(resultList, err);
        }

        /// <summary>
        /// 阶跃减压
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse StepLessPressure()
        {
            string selveno = string.Empty;
            selveno = "CPDEC";

            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // CPDEC is handled exactly like CPADD in StepAddPressure, including the error
                // mapping after the loop.
                var result = Execute(RWMark.Write, selveno);
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // Same failure-only error mapping as in StepAddPressure.
            err = InchingErrorCode.ParseOnePiston(err);
            return new iResponse(resultList, err);
        }

        #region IStepPressureController 成员

        /// <summary>
        /// 获取设备编号
        /// </summary>
        /// <returns>设备编号</returns>
        public iResponse<string> GetCode()
        {
            // Sends the same OCODE query as GetSerialNumber; GetSN goes through here.
            return GetSerialNumber();
        }

        #endregion




        /// <summary>
        /// Sends item.ToString() as the argument, whereas Set24VState, SetHartFunctionItem and
        /// SetSwitchWorkType send the integer value of their argument.
        /// </summary>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            string selveno = "MCONE";
            var resultList = new List<iResult>();
            string strContent = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MCONE:{1}\0", '\u0081', item.ToString()));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                if (AnalyseResult(out strContent, out err, result, selveno, 4, 3))
                {
                    // An acknowledgement without OK becomes Fault3002 and the MCONE frame is sent
                    // again.
                    if (strContent.Contains("OK")) return new iResponse(resultList);
                    else err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        public iResponse Set24VState(Power24VState state)
        {
            string selveno = "O24V";
            var resultList = new List<iResult>();
            string strContent = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:O24V:{1}\0", '\u0081', ((int)state).ToString()));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                if (AnalyseResult(out strContent, out err, result, selveno, 4, 3))
                {
                    if (strContent.Contains("OK")) return new iResponse(resultList);
                    else err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        /// <summary>
        /// Open24V and Close24V only choose the Power24VState and return Set24VState's response
        /// unchanged.
        /// </summary>
        public iResponse Open24V()
        {
            return this.Set24VState(Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return this.Set24VState(Power24VState.Close);
        }

        /// <summary>
        /// HARTSW frame carries the item's integer value; the acknowledgement handling matches
        /// Set24VState.
        /// </summary>
        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string selveno = "HARTSW";
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:HARTSW:{1}\0", '\u0081', ((int)item).ToString()));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        /// <summary>
        /// Reads a transmitter reading and a calibration reading, each a value with its unit, and
        /// accepts two reply layouts.
        /// </summary>
        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // data starts as HartFunctionValue.Empty; both slots are filled only together, just
            // before the successful return.
            HartFunctionValue data = HartFunctionValue.Empty;

            string selveno = "MVAL";
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:MVAL\0", '\u0081'));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                string[] contents = new string[] { };
                // First layout: 8 fields, four of them from position 4, read as transmitter value,
                // transmitter unit, calibration value and calibration unit.
                if (AnalyseResult(out contents, out err, result, selveno, 8, 4, 4))
                {
                    double value1 = double.NaN;
                    double value2 = double.NaN;
                    if (iAnalyzer.ICStringToDouble(contents[0], out value1) && iAnalyzer.ICStringToDouble(contents[2], out value2))
                    {
                        data.Transmitter = new ValueAndUnit(value1, contents[1]);
                        data.Calibration = new ValueAndUnit(value2, contents[3]);
                        return new iResponse<HartFunctionValue>(resultList, data);
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }
                else if (err == iErrorCode.Fault2001)
                {
                    // Fallback, tried only when the first parse failed with Fault2001: the same
                    // reply is read as 7 fields, three from position 4. In this layout the middle
                    // field holds the transmitter unit and the calibration value joined by spaces.
                    if (AnalyseResult(out contents, out err, result, selveno, 7, 4, 3))
                    {
                        contents[1] = contents[1].Trim();   //防止一个压力值后有两个空格
                        while (contents[1].Contains("  ")) { contents[1] = contents[1].Replace("  ", " "); }  //防止一个压力值后有两个以上的空格
                        // Example: " kPa   3.2 " trims to "kPa   3.2", collapses to "kPa 3.2" and
                        // splits into {"kPa", "3.2"}. A middle field with no space gives fewer
                        // than two parts and Fault3001, and any parts after the second are
                        // ignored.
                        string[] s = contents[1].Split(new char[] { ' ' });
                        if (s.Length < 2)
                        { err = iErrorCode.Fault3001; }
                        else
                        {
                            // Reassembled into the same four-slot order that the first layout
                            // produces, so both paths share the parsing below.
                            string[] newContents = new string[]{
                                contents[0],
                                s[0],
                                s[1],
                                contents[2]
                            };
                            double value1 = double.NaN;
                            double value2 = double.NaN;
                            if (iAnalyzer.ICStringToDouble(newContents[0], out value1) && iAnalyzer.ICStringToDouble(newContents[2], out value2))
                            {
                                data.Transmitter = new ValueAndUnit(value1, newContents[1]);
                                data.Calibration = new ValueAndUnit(value2, newContents[3]);
                                return new iResponse<HartFunctionValue>(resultList, data);
                            }
                            else
                            {
                                err = iErrorCode.Fault3001;
                            }
                        }
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<HartFunctionValue>(resultList, err);
        }

        /// <summary>
        /// MSWI frame carries the work type's integer value; success requires OK in the reply.
        /// </summary>
        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string selveno = "MSWI";
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MSWI:{1}\0", '\u0081', ((int)type).ToString()));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }

        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // data is returned only when all four fields pass, so a partly filled value never
            // leaves this method.
            SwitchTriggerValue data = SwitchTriggerValue.Empty;

            string selveno = "RSWI";
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:RSWI\0", '\u0081'));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                string[] contents = new string[] { };
                // Four fields from position 3: pressure value, pressure unit, switch state and
                // trigger flag.
                if (AnalyseResult(out contents, out err, result, selveno, 7, 3, 4))
                {
                    // Every field is checked even after one fails, so err ends as the code of the
                    // last failing check. That is Fault3001 for the pressure, and Fault2003 for a
                    // switch or trigger code other than "0" or "1".
                    bool isCorrect = true;
                    double value1 = double.NaN;
                    if (iAnalyzer.ICStringToDouble(contents[0], out value1) && PressureUnit.IsUnit(contents[1]))
                    {
                        data.PressureValue = new Pressure(value1, Unit.Parse(contents[1]));
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                        isCorrect = false;
                    }

                    if (contents[2].Equals("0"))
                    {
                        data.SwitchState = OpenCloseState.Close;
                    }
                    else if (contents[2].Equals("1"))
                    {
                        data.SwitchState = OpenCloseState.Open;
                    }
                    else
                    {
                        err = iErrorCode.Fault2003;
                        isCorrect = false;
                    }

                    if (contents[3].Equals("0"))
                    {
                        data.IsTrigger = false;
                    }
                    else if (contents[3].Equals("1"))
                    {
                        data.IsTrigger = true;
                    }
                    else
                    {
                        err = iErrorCode.Fault2003;
                        isCorrect = false;
                    }

                    // Any failed field leads to another attempt while retries remain; the final
                    // err comes from the last attempt's checks.
                    if (isCorrect)
                        return new iResponse<SwitchTriggerValue>(resultList, data);
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<SwitchTriggerValue>(resultList, err);
        }

        public iResponse UnlockSwitchTriggerState()
        {
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string selveno = "MSTIO";
            int retryCount = 0;
            do
            {
                // MSTIO carries no argument; the frame is the lead char, the W mark, the command
                // and a NUL.
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:MSTIO\0", '\u0081'));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                string content = string.Empty;
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    if (content.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        err = iErrorCode.Fault3002;
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(resultList, err);
        }
        #endregion
        #region 接口设备共同属性
        /// <summary>
        /// 设备是否存在
        /// </summary>
        /// <returns>设备是否存在</returns>
        public override bool IsExist()
        {
            // Existence means a well-formed OVER reply whose text contains the model marker. A
            // reachable device of another model returns false, as does any communication error,
            // and no error detail reaches the caller.
            var result = GetVersion();
            if (result.IsCorrect)
            {
                if (isRenlaZo(result.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// 获取设备名称（设备型号）
        /// </summary>
        /// <returns>设备名称</returns>
        public override string GetName()
        {
            // Also overwrites Name, which ConstructDefaultInfo set to the class name, with the
            // model text. On failure Name is left unchanged and an empty string is returned.
            var result = GetDevType();
            if (result.IsCorrect)
            {
                Name = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// 获取设备通信ID
        /// </summary>
        /// <returns>通信ID</returns>
        public override string GetSN()
        {
            // Stores the OCODE reply in SN on success. On failure SN is left unchanged and an
            // empty string is returned.
            var result = GetCode();
            if (result.IsCorrect)
            {
                this.SN = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Called on the prefix parsed in GetiVersion and on the whole version text in IsExist; a
        /// null argument throws at ToUpper.
        /// </summary>
        private bool isRenlaZo(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("1088"))
                return true;
            else
                return false;
        }
        #endregion




        #region 内部模块的标准指令（像读取设备型号、编号、量程这种本应该行为在仪表机壳上的，利用内部模块18年的历史进行获取，根据ConST指令格式规范，用'OTYPE','OCODE','ORAN')
        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns>型号</returns>
        public iResponse<string> GetStandardDeviceType()
        {
            string selveno = "OTYPE";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\u0081', selveno));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    return new iResponse<string>(resultList, content);
                }
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<string>(resultList, err, content);
        }

        /// <summary>
        /// 获取设备编号
        /// </summary>
        /// <returns>设备编号</returns>
        public iResponse<string> GetStandardDeviceNumber()
        {
            string selveno = "OCODE";
            var resultList = new List<iResult>();
            string content = string.Empty;
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // Explicit-frame counterpart of GetSerialNumber; the reply is parsed with the same
                // single-field layout.
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", '\u0081', selveno));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                if (AnalyseResult(out content, out err, result, selveno, 4, 3))
                {
                    return new iResponse<string>(resultList, content);
                }
                retryCount++;
                if (retryCount > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<string>(resultList, err, content);
        }

        /// <summary>
        /// 获取设备量程
        /// </summary>
        /// <returns>设备量程</returns>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            string selveno = "ORAN";
            var resultList = new List<iResult>();
            iErrorCode err = new iErrorCode();
            int retryCount = 0;
            do
            {
                // Same frame as GetPressureRange except for the lead character; the three-field
                // reply is parsed identically.
                byte[] bytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN\0", '\u0081'));
                var result = Execute(new iBinaryCommand(bytes));
                resultList.Add(result);
                string[] contents = new string[] { };
                if (AnalyseResult(out contents, out err, result, selveno, 6, 3, 3))
                {
                    bool isCorrect = true;
                    double minValue = double.NaN;
                    double maxValue = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(contents[0], out minValue) || !iAnalyzer.ICStringToDouble(contents[1], out maxValue))
                        isCorrect = false;
                    if (!PressureUnit.IsUnit(contents[2]))
                        isCorrect = false;
                    if (isCorrect)
                    {
                        return new iResponse<PressureRange>(resultList, new PressureRange(minValue, maxValue, PressureUnit.Parse(contents[2])));
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // Like the other range readers, it passes no range on failure; callers must check
            // IsCorrect.
            return new iResponse<PressureRange>(resultList, err);
        }
        #endregion
    }
}
