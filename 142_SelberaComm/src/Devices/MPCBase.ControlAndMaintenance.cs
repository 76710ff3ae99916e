/*
 * Sends text commands to the pressure controller and turns its replies into typed iResponse
 * results. The commands cover pressure slew rate, stability, auto-zero, work mode, barometer
 * calibration, pump and valve diagnostics, self-tuning, maintenance, the external barometer and
 * the digital outputs. Most members build one command string and pass it to shared helpers:
 * OnExecuteCheckError for writes, OnExecute with a parser for reads, and the Inner* helpers for
 * pressures and states. GetATMRange, GetSelfTuningState and GetMaintainState instead poll with
 * their own loop bounded by RetryCount and RetryTimeSpan. The Is... methods turn a state query
 * into a pass or a Fault3003 failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Commander;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
using Selbera.Comm.Data.MPC;
using Selbera.Comm.Data.Common;
using Selbera.Domain.DataProcessing;
using System.Threading;
using Selbera.Comm.Data;
using System.Text.RegularExpressions;

namespace Selbera.Comm.Devices
{
    public partial class MPCBase : SCPIBaseDevice,
        IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable,
        IKeyboardLockable, IBuzzerSettable, ILanguageModifiable, IResettable, IRestartable, IPressureMeasurementReadable,
        IPressureControllerDataReadable_PressureData, IPressureControllerDataReadable_AllData, IPressureRangeReadable, IPressureRangeDetailedInfoReadable, ISupplyPressureMeasurementReadable,
        IVacuumPressureMeasurementReadable, IAtmosReadable, IPressureUnitModifiable, IPressureZeroable, IPressureSetValueModifiable,
        IPressureControlRangeModifiable, IPressureStableStateReadable, IPressureControlModeModifiable, IPressureTypeModifiable, IVentPressureModifiable,
        IVentable, ITemperatureMeasureValueReadable, IExternalPressureModuleSupportable, IMeasureItemChangable_mA, IMeasureItemChangable_V,
        IMeasureItemChangable_mV, IMeasureItemChangable_Switch, IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V,
        IMeasureValueReadable_mV, IMeasureValueReadable_Switch ,I24VStateChangable
    {

        /// <summary>
        /// 设置压力上升快率
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureRangeUpper()
        {
            // Collects the raw results of both device exchanges, so that on success or on a failed
            // write the caller sees the read and the write together.
            List<iResult> resultList = new List<iResult>();
            // Copies the controller's current upper slew rate into the active rate. It does this
            // by reading the value back and writing it through SetPressureRate, not by sending a
            // dedicated command.
            iResponse<Pressure> p1 = GetPressureRateUpper();
            resultList.AddRange(p1.Content);
            // A failed read returns p1 as it stands, so no write is attempted and only the read's
            // results are reported.
            if (!p1.IsCorrect) return p1;
            iResponse r1 = SetPressureRate(p1.Result);
            resultList.AddRange(r1.Content);
            // The combined list carries no error code on success. A failed write passes on r1's
            // error code with both exchanges' results.
            if (r1.IsCorrect) return new iResponse(resultList);
            return new iResponse(resultList, r1.ErrorCode);
        }

        #region pressure rate
        /// <summary>
        /// 获取压力速度，无论是OffLine状态还是OnLine状态
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureRate()
        {
            // A bare SLEW? query with no LOWer or UPPer argument, parsed by the same
            // InnerGetPressure helper as the two bounded variants below.
            string command = "SOURce:PRESsure:SLEW?";
            return InnerGetPressure(command);
        }

        /// <summary>
        /// 获取压力下放速度
        /// >OffLine状态有效
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureRateLower()
        {
            string command = "SOURce:PRESsure:SLEW? LOWer";
            return InnerGetPressure(command);
        }

        /// <summary>
        /// 获取压力上升速度
        /// >OffLine状态有效
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureRateUpper()
        {
            string command = "SOURce:PRESsure:SLEW? UPPer";
            return InnerGetPressure(command);
        }

        /// <summary>
        /// 获取压力速度
        /// >OffLine状态有效
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRateRange()
        {
            // Sends two queries, the lower bound first and then the upper, and leaves
            // InnerGetPressureRange to pair the two pressures into one range.
            string command1 = "SOURce:PRESsure:SLEW? LOWer";
            string command2 = "SOURce:PRESsure:SLEW? UPPer";
            return InnerGetPressureRange(command1, command2);
        }

        /// <summary>
        /// 设置压力速率的类型
        /// >OffLine状态有效
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetPressureRateType(PressureRateType type)
        {
            // The enum member's name is sent as text, which matches GetPressureRateType parsing
            // the reply with ParseEnumName. Renaming a PressureRateType member changes the text
            // sent to the device.
            string command = "SOURce:PRESsure:SLEW:TYPE " + type.ToString();
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取压力速率类型
        /// >OffLine状态有效
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRateType> GetPressureRateType()
        {
            string command = "SOURce:PRESsure:SLEW:TYPE?";
            // The parser is passed as a delegate, and OnExecute applies it to the reply of the
            // query.
            AnalyseReturnValueHandler<PressureRateType> analyseHandler = Parsers.ParseEnumName<PressureRateType>;
            return this.OnExecute<PressureRateType>(analyseHandler, command);
        }
        #endregion

        #region 稳定度控制
        public iResponse<PressureStabilityType> GetPressureStabilityType()
        {
            string command = "DIAGnostic:TOLerance:OPTimized?";
            // The stability type travels as a number, not a name, so ParseEnumNumber here must
            // stay paired with the integer cast in SetPressureStabilityType.
            AnalyseReturnValueHandler<PressureStabilityType> analyseHandler = Parsers.ParseEnumNumber<PressureStabilityType>;
            return this.OnExecute<PressureStabilityType>(analyseHandler, command);
        }

        public iResponse SetPressureStabilityType(PressureStabilityType type)
        {
            // The enum's underlying integer is sent, so reordering or renumbering
            // PressureStabilityType changes what the device receives.
            string command = "DIAGnostic:TOLerance:OPTimized " + ((int)type).ToString();
            return OnExecuteCheckError(command);
        }

        public iResponse SetPressureToFixedStability()
        {
            // Fixes the argument only. Success or failure comes from SetPressureStabilityType.
            return SetPressureStabilityType(PressureStabilityType.Fixed);
        }

        public iResponse SetPressureToOptimalStability()
        {
            return SetPressureStabilityType(PressureStabilityType.Optimal);
        }
        
        public iResponse SetPressureStability(double stability)
        {
            // The tolerance is formatted through DataConverter.DoubleToICString, the same
            // converter family used to parse device numbers elsewhere in this class.
            string command = "SOURce:PRESsure:TOLerance " + DataConverter.DoubleToICString(stability);
            return OnExecuteCheckError(command);
        }

        public iResponse<double> GetPressureStability()
        {
            string command = "SOURce:PRESsure:TOLerance?";
            AnalyseReturnValueHandler<double> analyseHandler = Parsers.ParseDouble;
            return this.OnExecute<double>(analyseHandler, command);
        }
        #endregion

        public iResponse SetAutoZeroState(OpenCloseState state)
        {
            // Only Open and Close map to a device value, "1" and "0". Any other OpenCloseState
            // value returns Fault4000 with an empty result list, and no command is sent.
            string parameter = string.Empty;
            if (state == OpenCloseState.Open) parameter = "1";
            else if (state == OpenCloseState.Close) parameter = "0";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string command = "CALibration:ZERO:AUTO " + parameter;
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 打开自动清零
        /// </summary>
        /// <returns></returns>
        public iResponse OpenAutoZero()
        {
            return SetAutoZeroState(OpenCloseState.Open);
        }

        /// <summary>
        /// 关闭自动清零
        /// </summary>
        /// <returns></returns>
        public iResponse CloseAutoZero()
        {
            return SetAutoZeroState(OpenCloseState.Close);
        }

        /// <summary>
        /// 获取自动清零的真正状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetAutoZeroState()
        {
            // Reads the state that the device reports, which is not necessarily the last value
            // written by SetAutoZeroState.
            string command = "CALibration:ZERO:AUTO?";
            return InnerGetOpenCloseState(command);
        }

        public iResponse IsAutoZeroOpen()
        {
            // Turns the state query into a pass or fail. If the read succeeds and the state is
            // Open, the response has no error. Any other state gives Fault3003. A failed read
            // passes on its own error code. The raw results are kept in every case.
            iResponse<OpenCloseState> r1 = GetAutoZeroState();
            if (r1.IsCorrect)
            {
                if (r1.Result == OpenCloseState.Open) return new iResponse(r1.Content);
                return new iResponse(r1.Content, iErrorCode.Fault3003);
            }
            return new iResponse(r1.Content, r1.ErrorCode);
        }

        /// <summary>
        /// 查询自动清零是否为关闭的
        /// </summary>
        /// <returns></returns>
        public iResponse IsAutoZeroClose()
        {
            iResponse<OpenCloseState> r1 = GetAutoZeroState();
            if (r1.IsCorrect)
            {
                // Mirror of IsAutoZeroOpen: only Close passes, and Open or any other parsed state
                // yields Fault3003.
                if (r1.Result == OpenCloseState.Close) return new iResponse(r1.Content);
                return new iResponse(r1.Content, iErrorCode.Fault3003);
            }
            return new iResponse(r1.Content, r1.ErrorCode);
        }

        #region workmode
        public iResponse SetWorkMode(WorkMode mode)
        {
            // Sends the WorkMode member name as text. GetWorkMode parses the reply by name, so the
            // two must agree on spelling.
            string command = "OUTPut:WMODe " + mode.ToString();
            return OnExecuteCheckError(command);
        }

        public iResponse<WorkMode> GetWorkMode()
        {
            string command = "OUTPut:WMODe?";
            AnalyseReturnValueHandler<WorkMode> analyseHandler = Parsers.ParseEnumName<WorkMode>;
            return this.OnExecute<WorkMode>(analyseHandler, command);
        }
        #endregion

        #region BP calibrating
        public iResponse BPCal_SetCalData(BarometerCalData data)
        {
            // Writes the calibration data and then reads it back with the matching query, using
            // the same 3721 argument in both. The lambda below decides whether the write took
            // effect.
            string command1 = "CALibration:BARosensor:DATA 3721," + data.ToString();
            string command2 = "CALibration:BARosensor:DATA? 3721";
            AnalyseReturnValueHandler_Check<BarometerCalData> analyseHandler = new AnalyseReturnValueHandler_Check<BarometerCalData>(
                (string[] returnValue, BarometerCalData parameter) =>
                {
                    // The lambda reads only the first reply string and splits it on commas.
                    string[] fArray = returnValue[0].Split(',');
                    // At least five fields are needed: two pressures, then year, month and day.
                    // Extra fields after the fifth are ignored.
                    if (fArray.Length > 4)
                    {
                        double f1 = double.NaN, f2 = double.NaN;
                        int y = 0, m = 0, d = 0;
                        // All five fields must parse. If any field fails, the check is false
                        // without building a value.
                        if (iAnalyzer.ICStringToDouble(fArray[0], out f1) &&
                            iAnalyzer.ICStringToDouble(fArray[1], out f2) &&
                            int.TryParse(fArray[2], out y) &&
                            int.TryParse(fArray[3], out m) &&
                            int.TryParse(fArray[4], out d))
                        {
                            // Both pressures are read as hPa, so the comparison below only matches
                            // if the requested data compares equal under that unit and date.
                            BarometerCalData value = new BarometerCalData(new Pressure(f1, PressureUnit.hPa), new Pressure(f2, PressureUnit.hPa), new DateTime(y, m, d));
                            // Success means the read-back equals the requested data under
                            // BarometerCalData's == operator. Any mismatch, short reply or parse
                            // failure returns false.
                            if (value == parameter) return true;
                        }
                    }
                    return false;
                });
            // Overload that takes the requested data as the parameter handed to the check lambda,
            // together with the write and read-back commands.
            return this.OnExecute<BarometerCalData>(analyseHandler, data, command1, command2);
        }

        public iResponse<BarometerCalData> BPCal_GetCalData()
        {
            string command = "CALibration:BARosensor:DATA? 3721";
            AnalyseReturnValueHandler<BarometerCalData> analyseHandler = Parsers.ParseBarometerCalData;
            return this.OnExecute<BarometerCalData>(analyseHandler, command);
        }

        public iResponse BPCal_ResumeCalData()
        {
            List<iResult> resultList = new List<iResult>();
            // Sent as a non-query with no read-back or reply parsing, and the single result is
            // wrapped without an explicit error code.
            iResult r1 = ExetuteNonQuery("CALibration:BARosensor:PRESet");
            resultList.Add(r1);
            return new iResponse(resultList);
        }
        #endregion


        #region BPCal 获取BP的Range/SN
        public iResponse<PressureRange> GetATMRange()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode ec = default(iErrorCode);
            // A raw command rather than an SCPI-style one. It shares the "133:R:" prefix with
            // GetAutomSN.
            string command = "133:R:ORAN";
            int number = 0;
            // Polls until a reply parses. There are at most RetryCount + 1 attempts, with a
            // RetryTimeSpan sleep between them and none after the last. With RetryCount 2, that is
            // three sends and two sleeps.
            while (true)
            {
                iResult r1 = Execute(command);
                resultList.Add(r1);
                string fromResult = string.Empty;
                // ec is overwritten on each attempt, so the value returned after the loop is
                // whatever the last AnalyseResult call produced.
                if (AnalyseResult(out fromResult, out ec, r1))
                {
                    // Parsing starts after the first "ORAN:" in the reply. A reply without it, or
                    // with at most one character after it, goes to the next attempt.
                    int index = fromResult.IndexOf("ORAN:");
                    if (index != -1)
                    {
                        string tstring = fromResult.Substring(index + "ORAN:".Length);
                        if (tstring.Length > 1)
                        {
                            // Needs at least three colon-separated parts, though only the first
                            // two are used. For example "-100.5kPa:200kPa:x" gives parts
                            // "-100.5kPa", "200kPa" and "x".
                            string[] subResult = tstring.Split(':');
                            if (subResult.Length > 2)
                            {
                                // The pattern is an optional sign, digits and an optional
                                // fraction, then letters. Group 1 is the number and group 4 the
                                // unit. It is not anchored, so it matches the first such run
                                // anywhere in the part.
                                string pattern = "(([-+]?\\d+)(\\.\\d+)?)([A-Za-z]+)";
                                Match m1 = Regex.Match(subResult[0], pattern);
                                Match m2 = Regex.Match(subResult[1], pattern);
                                if (m1.Success && m2.Success)
                                {
                                    double d1 = double.NaN, d2 = double.NaN; Unit u1 = PressureUnit.unknown;
                                    // The unit is taken from the first part only. For
                                    // "-100.5kPa:200kPa:x" this gives the range -100.5 to 200 in
                                    // kPa, and the second part's letters are not checked.
                                    if (DataConverter.ICStringToDouble(m1.Groups[1].Value, out d1)
                                        && DataConverter.ICStringToDouble(m2.Groups[1].Value, out d2)
                                        && PressureUnit.TryParse(m1.Groups[4].Value, out u1))
                                    {
                                        return new iResponse<PressureRange>(resultList, new PressureRange(d1, d2, u1));
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached after any failed reply or parse, whatever stage rejected it.
                number++;
                if (number > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            // After all attempts fail, every collected result is returned with the last error code
            // and no range.
            return new iResponse<PressureRange>(resultList, ec);
        }

        public iResponse<string> GetAutomSN()
        {
            string command = "133:R:OTYPE";
            AnalyseReturnValueHandler<string> analyseHandler = Parsers.ParseText;
            return this.OnExecute<string>(analyseHandler, command);
        }
        #endregion

        public iResponse TestPump(PumpTestItem item)
        {
            // The PumpTestItem's integer value selects the test. InnerSetParameter receives "OK"
            // along with the command.
            string command = "DIAGnostic:CONTROLLer:PUMP:TESTING " + ((int)item).ToString();
            return InnerSetParameter("OK", command);
        }

        public iResponse<TestState> GetPumpTestState()
        {
            string command = "DIAGnostic:CONTROLLer:PUMP:STATus?";
            AnalyseReturnValueHandler<TestState> analyseHandler = Parsers.ParseTestState;
            return this.OnExecute<TestState>(analyseHandler, command);
        }

        public iResponse<double> GetPumpCurrent()
        {
            string command = "DIAGnostic:CONTROLLer:PUMP:AMPHERE?";
            AnalyseReturnValueHandler<double> analyseHandler = Parsers.ParseDouble;
            return this.OnExecute<double>(analyseHandler, command);
        }

        public iResponse StartSelfTuning()
        {
            string command1 = "CALibration:AUTO:STARt 3721";
            string command2 = "CALibration:AUTO:STATe?";
            AnalyseReturnValueHandler analyseHandler = new AnalyseReturnValueHandler(
                (string[] returnValue) =>
                {
                    // Checks the fourth comma field of the state reply. Fewer than four fields
                    // counts as a failure, as does any text without "InProgress".
                    string[] fArray = returnValue[0].Split(',');
                    if (fArray.Length > 3)
                    {
                        if (fArray[3].Contains("InProgress")) return true;
                    }
                    return false;
                });
            // The start command is sent first, and the handler is applied to the reply of the
            // state query, so a start is accepted only when the device reports InProgress.
            return this.OnExecute(analyseHandler, command1, command2);
        }

        public iResponse StopSelfTuning()
        {
            string command1 = "CALibration:AUTO:STOP";
            string command2 = "CALibration:AUTO:STATe?";
            AnalyseReturnValueHandler analyseHandler = new AnalyseReturnValueHandler(
                (string[] returnValue) =>
                {
                    string[] fArray = returnValue[0].Split(',');
                    if (fArray.Length > 3)
                    {
                        // Same four-field check as StartSelfTuning, but the stop is accepted only
                        // when the state reads "Completed".
                        if (fArray[3].Contains("Completed")) return true;
                    }
                    return false;
                });
            return this.OnExecute(analyseHandler, command1, command2);
        }

        public iResponse<TestState> GetSelfTuningState(out string selfTuningMessage)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode ec = default(iErrorCode);
            // Cleared first so the out parameter is always assigned. It keeps the last well-formed
            // reply's text even when the method ends in failure.
            selfTuningMessage = string.Empty;

            string command = "CALibration:AUTO:STATe?";

            int number = 0;
            while (true)
            {
                iResult r1 = Execute(command);
                resultList.Add(r1);
                string fromResult = string.Empty;
                if (AnalyseResult(out fromResult, out ec, r1))
                {
                    // The reply is read as four comma-separated fields: three values shown in the
                    // message and a state word in the fourth.
                    string[] fArray = fromResult.Split(',');
                    // A short reply sets Fault2003 and is retried like a transport failure.
                    if (fArray.Length < 4)
                        ec = iErrorCode.Fault2003;
                    else
                    {
                        // For example the reply "10,1,2,InProgress" gives the message "SV:10 (1,2)
                        // InProgress" and returns InProgress.
                        selfTuningMessage = string.Format("SV:{0} ({1},{2}) {3}", fArray[0], fArray[1], fArray[2], fArray[3]);
                        // Substring tests in a fixed order, InProgress, then Completed, then
                        // Exception. A field containing more than one of these words resolves to
                        // the first match.
                        if (fArray[3].Contains("InProgress")) return new iResponse<TestState>(resultList, TestState.InProgress);
                        if (fArray[3].Contains("Completed")) return new iResponse<TestState>(resultList, TestState.Completed);
                        if (fArray[3].Contains("Exception")) return new iResponse<TestState>(resultList, TestState.Exception);
                        // A well-formed reply with an unrecognised state word sets Fault3001 and
                        // is retried.
                        ec = iErrorCode.Fault3001;
                    }
                }

                // Same bound as GetATMRange: RetryCount + 1 attempts in total, with RetryTimeSpan
                // between them.
                number++;
                if (number > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // On exhaustion the result is TestState.UnKnown together with the last error code.
            return new iResponse<TestState>(resultList, ec, TestState.UnKnown);
        }

        public iResponse<TestState> GetSelfTuningState()
        {
            string inf = string.Empty;
            // Discards the formatted message and returns only the state.
            return GetSelfTuningState(out inf);
        }

        public iResponse<DateTime> GetSelfTuningDate()
        {
            // Read with the same 3721 argument that SetSelfTuningDate sends.
            string command = "CALibration:AUTO:DATE? 3721";
            AnalyseReturnValueHandler<DateTime> analyseHandler = Parsers.ParseDate;
            return this.OnExecute<DateTime>(analyseHandler, command);
        }

        public iResponse SetSelfTuningDate(DateTime date)
        {
            // Fields are sent as plain integers without zero padding, so month 3 is sent as "3".
            // The time of day is dropped.
            string command = "CALibration:AUTO:DATE 3721," + date.Year.ToString() + "," + date.Month.ToString() + "," + date.Day.ToString();
            return OnExecuteCheckError(command);
        }

        public iResponse OpenOutReliefValve()
        {
            // The sign of the PWM argument selects the valve: -1 opens the outlet relief valve, 1
            // the inlet one and 0 closes them.
            string command = "DIAGnostic:CONTROLLer:VALVe:PWM -1";
            return InnerSetParameter("OK", command);
        }

        public iResponse OpenInReliefValve()
        {
            string command = "DIAGnostic:CONTROLLer:VALVe:PWM 1";
            return InnerSetParameter("OK", command);
        }

        public iResponse CloseReliefValve()
        {
            string command = "DIAGnostic:CONTROLLer:VALVe:PWM 0";
            return InnerSetParameter("OK", command);
        }

        public iResponse SwitchPressureModule(int moduleIndex)
        {
            string parameter = string.Empty;
            // Only indices 0 and 1 are accepted. Anything else returns Fault4000 with an empty
            // result list and sends nothing.
            if (moduleIndex == 0) parameter = "0";
            else if (moduleIndex == 1) parameter = "1";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string command = "DIAGnostic:CONTROLLer:MODule " + parameter;
            return OnExecuteCheckError(command);
        }

        public iResponse SwitchToAutoPressureModuleMode()
        {
            // Sets no module index, unlike SwitchPressureModule.
            string command = "DIAGnostic:CONTROLLer:MODule:AUTo";
            return OnExecuteCheckError(command);
        }


        public iResponse StartAdvanceMaintain()
        {
            // The same keyword without "?" is queried by GetMaintainState to follow the state
            // afterwards.
            string command = "DIAGnostic:CONTROLLer:Maintenance";
            return InnerSetParameter("OK", command);
        }

        public iResponse<MaintainState> GetMaintainState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode ec = default(iErrorCode);

            // Polled in a loop with the same RetryCount and RetryTimeSpan bound as the other
            // polling readers.
            string command = "DIAGnostic:CONTROLLer:Maintenance?";

            int number = 0;
            while (true)
            {
                iResult r1 = Execute(command);
                resultList.Add(r1);
                string fromResult = string.Empty;
                if (AnalyseResult(out fromResult, out ec, r1))
                {
                    // Compares the reply text exactly: "1" is advanced maintenance and "0" is not.
                    // Any other text sets Fault2003 and triggers another attempt.
                    if (fromResult == "1") return new iResponse<MaintainState>(resultList, MaintainState.AdvanceMaintain);
                    if (fromResult == "0") return new iResponse<MaintainState>(resultList, MaintainState.NotAdvanceMaintain);
                    ec = iErrorCode.Fault2003;
                }

                number++;
                if (number > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            // After all attempts, the result carries the last error code and no state.
            return new iResponse<MaintainState>(resultList, ec);
        }


        public iResponse IsExternalBAroOnLine()
        {
            string command = "DIAGnostic:EXTernalBAro:ONLine?";
            AnalyseReturnValueHandler<OnOFFLineState> analyseHandler = Parsers.ParseOnOffLineState;
            iResponse<OnOFFLineState> res = this.OnExecute<OnOFFLineState>(analyseHandler, command);
            // Same pass-or-fail pattern as IsAutoZeroOpen, with OnLine as the passing state and
            // Fault3003 for anything else.
            if (res.IsCorrect)
            {
                if (res.Result == OnOFFLineState.OnLine) return new iResponse(res.Content);
                return new iResponse(res.Content, iErrorCode.Fault3003);
            }
            return new iResponse(res.Content, res.ErrorCode);
        }

        public iResponse<Pressure> GetPressure_ExternalBAro()
        {
            string command = "DIAGnostic:EXTernalBAro:VALue?";
            // Both external barometer readings are returned in kPa.
            return InnerGetPressurebyUnit(PressureUnit.kPa, command);
        }

        public iResponse<Pressure> GetVacuumPressure_ExternalBAro()
        {
            string command = "DIAGnostic:EXTernalBAro:VACuum?";
            return InnerGetPressurebyUnit(PressureUnit.kPa, command);
        }

        public iResponse ExternalBAroGoGround()
        {
            string command = "DIAGnostic:EXTernalBAro:GOGRound";
            return InnerSetParameter("OK", command);
        }

        public iResponse SetQuickReadingPressureMode(bool enable)
        {
            // The flag becomes the text "ON" or "OFF".
            string par = enable ? "ON" : "OFF";
            string command = "DIAGnostic:CONTROLLer:SAMPle:ENABled " + par;
            return OnExecuteCheckError(command);
        }

        public iResponse<List<Pressure>> GetMultiPressure()
        {
            string command = "DIAGnostic:CONTROLLer:SAMPle:PRESsures?";
            // InnerGetMultiPressure turns one reply into the list of pressures.
            return InnerGetMultiPressure(command);
        }

        public iResponse SetVerifyMode(VerifyMode mode)
        { 
            // VerifyMode travels as its integer value, matching ParseEnumNumber in GetVerifyMode.
            string command = "OUTPut:VERify:MODE "+((int)mode).ToString();
            return OnExecuteCheckError(command);
        }

        public iResponse<VerifyMode> GetVerifyMode()
        {
            string command = "OUTPut:VERify:MODE?";
            AnalyseReturnValueHandler<VerifyMode> analyser = Parsers.ParseEnumNumber<VerifyMode>;
            return this.OnExecute<VerifyMode>(analyser, command);
        }

        public iResponse<OpenCloseState> GetDHICommunicationState()
        {
            string command = "DIAGnostic:COMPatibility:CMDEnable?";
            AnalyseReturnValueHandler<OpenCloseState> analyseHandler = Parsers.ParseOpenCloseState;
            return this.OnExecute<OpenCloseState>(analyseHandler, command);
        }

        public iResponse SetDHICommunicationState(OpenCloseState state)
        {
            // Sends the integer value of OpenCloseState, unlike SetAutoZeroState, which maps Open
            // and Close to explicit "1" and "0".
            string command = string.Format("DIAGnostic:COMPatibility:CMDEnable {0}",(int)state);
            return OnExecuteCheckError(command);
        }

        public iResponse SetOutputDOType(int pass, DOType type)
        {
            // The channel number goes into the command path without a range check. For pass 2 and
            // a type named X, the command is "OUTPut:DO2:TYPE X".
            string command = "OUTPut:DO" + pass.ToString() + ":TYPE " + type.ToString();
            return OnExecuteCheckError(command);
        }

        public iResponse<bool> SetOutputDOType_Supported(int pass, DOType type)
        {
            string command = "OUTPut:DO" + pass.ToString() + ":TYPE";
            // Asks IsSupportedCommand about the TYPE command without "?" or an argument. The
            // predicate passes when the text it receives contains the requested type's name.
            return IsSupportedCommand(command, (string c) => c.Contains(type.ToString()));
        }

        public iResponse<DO3Mode> GetControllerDO3Mode()
        {
            string command = "DIAGnostic:CONTROLLer:DO3Mode?";
            AnalyseReturnValueHandler<DO3Mode> analyseHandler = Parsers.ParseEnumName<DO3Mode>;
            return this.OnExecute<DO3Mode>(analyseHandler, command);
        }

        public iResponse<bool> GetControllerDO3Mode_Supported()
        {
            string command = "DIAGnostic:CONTROLLer:DO3Mode?";
           // Uses the same query text as GetControllerDO3Mode but asks only whether the command is
           // supported, with no predicate.
           return IsSupportedCommand(command);
        }

        public iResponse SetControllerDO3Mode(DO3Mode do3Mode)
        {
            string command = string.Format("DIAGnostic:CONTROLLer:DO3Mode {0}", do3Mode.ToString());
            return OnExecuteCheckError(command);
        }

        public iResponse<DOType> GetOutputDOType(int pass)
        {
            string command = "OUTPut:DO" + pass.ToString() + ":TYPE?";
            AnalyseReturnValueHandler<DOType> analyseHandler = Parsers.ParseDOType;
            return this.OnExecute<DOType>(analyseHandler, command);
        }

        public iResponse Set27VState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            string parameter = string.Empty;
            if (state == OpenCloseState.Open)
            {
                parameter = "ON";
            }
            else if (state == OpenCloseState.Close)
            {
                parameter = "OFF";
            }
            else
            {
                return new iResponse(resultList, iErrorCode.Fault4000);
            }
            // Writes the same command as SetOutputDOType with pass 3, so the two setters change
            // one and the same device setting.
            string command = "OUTPut:DO3:TYPE " + parameter;
            return OnExecuteCheckError(command);

        }

        public iResponse Open27V()
        {
            return Set27VState(OpenCloseState.Open);
        }

        public iResponse Close27V()
        {
            return Set27VState(OpenCloseState.Close);
        }

        public iResponse<OpenCloseState> Get27VState()
        {
            // Queries the same setting as GetDO3State and parses it as an open or closed state.
            string command = "OUTPut:DO3:TYPE?";
            return InnerGetOpenCloseState(command);
        }

        public iResponse OpenDO3()
        {
            // Same as Open27V. The DO3 and 27V names address one output.
            return Set27VState(OpenCloseState.Open);
        }

        public iResponse CloseDO3()
        {
            return Set27VState(OpenCloseState.Close);
        }

        public iResponse<OpenCloseState> GetDO3State()
        {
            string command = "OUTPut:DO3:TYPE?";
            // Identical to Get27VState.
            return InnerGetOpenCloseState(command);
        }
        
        public iResponse Is27VOpen()
        {
            iResponse<OpenCloseState> r1 = Get27VState();
            if (r1.IsCorrect)
            {
                if (r1.Result == OpenCloseState.Open) return new iResponse(r1.Content);
                // Same pass-or-fail pattern as IsAutoZeroOpen, applied to the DO3 output's state.
                return new iResponse(r1.Content, iErrorCode.Fault3003);
            }
            return new iResponse(r1.Content, r1.ErrorCode);
        }

        public iResponse Is27VClose()
        {
            iResponse<OpenCloseState> r1 = Get27VState();
            if (r1.IsCorrect)
            {
                if (r1.Result == OpenCloseState.Close) return new iResponse(r1.Content);
                return new iResponse(r1.Content, iErrorCode.Fault3003);
            }
            return new iResponse(r1.Content, r1.ErrorCode);
        }
    }
}
