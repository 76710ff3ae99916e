/*
 * Drives the multimeter side and the fieldbus functions of the MPC device through text commands.
 * Queries go through the base class's OnExecute overloads with a delegate that parses the reply,
 * and settings go through OnExecuteCheckError or ExetuteNonQuery. Most parse delegates return true
 * even on unreadable replies and fall back to NaN, Invalid or a default enum value, so a correct
 * response does not always mean a usable value. The HART and PROFIBUS device lists repeat their
 * query up to RetryCount extra times. Polling yields the HartIdentifier that GetDeviceInfo needs,
 * so Polling must succeed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Electricity;
using Selbera.Comm.Data.MPC;
using Selbera.Comm.Devices.Interface;
using System.Threading;
using Selbera.Comm.HartProtocal;
using PowerSupplyMode = Selbera.Comm.Data.Common.PowerSupplyMode;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// MPC的基类
    /// </summary>
    public partial class MPCBase : SCPIBaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, IBuzzerSettable, ILanguageModifiable, IResettable, IRestartable, IPressureMeasurementReadable, IPressureControllerDataReadable_PressureData, IPressureControllerDataReadable_AllData, IPressureRangeReadable, IPressureRangeDetailedInfoReadable, ISupplyPressureMeasurementReadable, IVacuumPressureMeasurementReadable, IAtmosReadable, IPressureUnitModifiable, IPressureZeroable, IPressureSetValueModifiable, IPressureControlRangeModifiable, IPressureStableStateReadable, IPressureControlModeModifiable, IPressureTypeModifiable, IVentPressureModifiable, IVentable, ITemperatureMeasureValueReadable, IExternalPressureModuleSupportable, IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_mV, IMeasureItemChangable_Switch, IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V, IMeasureValueReadable_mV, IMeasureValueReadable_Switch, I24VStateChangable
    {

        /// <summary>
        /// 获取精密测量仪当前测量项目（电流、电压、开关信号）
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureItem> GetMeasureItem()
        {
            // Replies are recognised by substring, so only enough of the function name to tell the
            // three non-current items apart is checked.
            string cmd = "SENSe:FUNCtion?";
            return OnExecute(delegate(string[] returnValue, out MeasureItem value)
            {
                // mA is the fallback: any reply matching none of the checks below, an empty one
                // included, is reported as current with a correct response.
                MeasureItem result = MeasureItem.mA;
                // "VOLT:DC 30" is tested before "VOLT:DC 0.3"; the two strings do not contain each
                // other, so the order only matters for speed.
                if (returnValue[0].Contains("VOLT:DC 30"))
                {
                    result = MeasureItem.V;
                }
                else if (returnValue[0].Contains("VOLT:DC 0.3"))
                {
                    result = MeasureItem.mV;
                }
                else if (returnValue[0].Contains("SWIT"))
                {
                    result = MeasureItem.Switch;
                }
                // The delegate never returns false, so this query only fails on transport errors
                // and never on reply content.
                value = result;
                return true;
            }, cmd);
        }
        /// <summary>
        /// 设置精密测量仪当前测量项目（电流、电压、开关信号）
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            // The function names are sent wrapped in double quotes, giving for example
            // SENSe:FUNCtion "VOLTage:DC 30".
            string str = string.Empty;

            // The text for each item matches the strings GetMeasureItem looks for; any other enum
            // value is refused with Fault4000 and an empty result list, before anything is sent.
            if (item == MeasureItem.mA)
            {
                str = "\"CURRent:DC\"";
            }
            else if (item == MeasureItem.V)
            {
                str = "\"VOLTage:DC 30\"";
            }
            else if (item == MeasureItem.mV)
            {
                str = "\"VOLTage:DC 0.3\"";
            }
            else if (item == MeasureItem.Switch)
            {
                str = "\"SWITch:CONNect\"";
            }
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmd = "SENSe:FUNCtion " + str;
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取直接测量值，未经过算法处理（mA）
        /// </summary>
        /// <returns></returns>
        public iResponse<Current> GetOriginalMeasure_mA()
        {
            // The same diagnostic query serves the mA, mV and V readers; only the parsing of the
            // reply differs.
            string cmd = "DIAGnostic:MULTimeter:MEASureEx?";
            return OnExecute<Current>(
                delegate(string[] returnValue, out Current value)
                {
                    // NUL, CR and LF are removed before splitting on iConst.ComplexSplitChar, so
                    // stray terminators do not end up inside the fields.
                    List<string> infors = new List<string>(
                        returnValue[0].Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(
                        new char[] { iConst.ComplexSplitChar }));
                    // The reply needs at least the measured value and the over-range flag; with
                    // fewer fields NaN mA is returned as a correct response.
                    if (infors.Count < 2)
                        { value = new Current(double.NaN, CurrentUnit.mA); return true; }

                    string precise = infors[0];
                    bool isOverCurrent = false;
                    // bool.TryParse only accepts "True" or "False" in any case, so a flag sent as
                    // "1" or anything else leaves isOverCurrent false.
                    bool.TryParse(infors[1], out isOverCurrent);
                    // The over-range flag wins over the value field, which is not parsed in that
                    // case.
                    if (isOverCurrent)
                    { value = Current.OverCurrent; return true; }
                    double result = double.NaN;

                    if (!iAnalyzer.ICStringToDouble(precise, out result))
                        { value = new Current(double.NaN, CurrentUnit.mA); return true; }
                    // The parsed number is multiplied by 1000 before being tagged mA, so a reading
                    // of 0.004 becomes 4 mA.
                    value = new Current(result * 1000, CurrentUnit.mA);
                    return true;
                }
                , cmd);
        }
        /// <summary>
        /// 获取直接测量值，未经过算法处理（mV）
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetOriginalMeasure_mV()
        {
            string cmd = "DIAGnostic:MULTimeter:MEASureEx?";
            // Parsing is left to Parsers.ParseMilliVoltage rather than an inline delegate like its
            // mA and V siblings.
            return OnExecute<Voltage>(Parsers.ParseMilliVoltage, cmd);
        }
        /// <summary>
        /// 获取直接测量值，未经过算法处理（V）
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetOriginalMeasure_V()
        {
            string cmd = "DIAGnostic:MULTimeter:MEASureEx?";
            return OnExecute<Voltage>(
                delegate(string[] returnValue, out Voltage value)
                {
                    // The same field layout as the mA reader: value, then over-range flag, after
                    // removing NUL, CR and LF.
                    List<string> infors = new List<string>(
                        returnValue[0].Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(
                        new char[] { iConst.ComplexSplitChar }));
                    if (infors.Count < 2)
                        { value = new Voltage(double.NaN, VoltageUnit.V); return true; }

                    string precise = infors[0];
                    bool isOverVoltage = false;
                    // A flag other than "true" or "false" (any case) counts as not over-range.
                    bool.TryParse(infors[1], out isOverVoltage);
                    if (isOverVoltage)
                    { value = Voltage.OverVoltage; return true; }
                    double result = double.NaN;

                    if (!iAnalyzer.ICStringToDouble(precise, out result))
                        { value = new Voltage(double.NaN, VoltageUnit.V); return true; }
                    // Unlike the mA reader, the value is used unscaled and tagged as volts, so
                    // 12.5 becomes 12.5 V.
                    value = new Voltage(result, VoltageUnit.V);
                    return true;
                }
                , cmd);
        }
        /// <summary>
        /// 24V电源控制状态
        /// </summary>
        /// <returns></returns>
        public iResponse<Power24VState> Get24VState()
        {
            string cmd = "OUTPut:24V:STATe?";
            return OnExecute(delegate(string[] ret, out Power24VState value)
            {
                // The reply is trimmed first, so trailing whitespace or line ends do not break the
                // match against the digit codes 0 to 4.
                switch (ret[0].Trim())
                {
                    case "0":
                        value = Power24VState.Off;
                        return true;
                    case "1":
                        value = Power24VState.On;
                        return true;

                    case "2":
                        value = Power24VState.ILOver;
                        return true;

                    case "3":
                        value = Power24VState.Short;
                        return true;

                    case "4":
                        value = Power24VState.OverHeat;
                        return true;

                    // Unknown codes are reported as Off with a correct response, so a caller
                    // cannot tell them from a real Off.
                    default:
                        value = Power24VState.Off;
                        return true;
                }
            }
            , cmd);
        }
        /// <summary>
        /// 判断24V状态是否OK(24V开路)
        /// </summary>
        /// <returns>0-操作成功(24V开路)  其他-操作失败</returns>
        public iResponse Is24VOpen()
        {
            // Is24VOpen, Is24VClose and Is24VBus share one pattern: read the state once, map a
            // single expected state to success and every other state to Fault3003.
            iResponse<Power24VState> ret = Get24VState();
            if (ret.IsCorrect)
            {
                // Only Power24VState.On counts as success here; ILOver, Short, OverHeat and Off
                // all give Fault3003.
                if (ret.Result == Power24VState.On)
                    return new iResponse(ret.Content);
                else
                    return new iResponse(ret.Content, iErrorCode.Fault3003);
            }
            else
            {
                // A failed read keeps its own error code rather than Fault3003, so callers can
                // tell a communication fault from a wrong state.
                return new iResponse(ret.Content, ret.ErrorCode);
            }
        }
        /// <summary>
        /// 判断24V状态是否OK(24V关闭)
        /// </summary>
        /// <returns>0-操作成功(24V关闭)  其他-操作失败</returns>
        public iResponse Is24VClose()
        {
            // Success only when the state reads Off; since Get24VState maps unknown codes to Off,
            // those also pass this check.
            iResponse<Power24VState> ret = Get24VState();
            if (ret.IsCorrect)
            {
                if (ret.Result == Power24VState.Off)
                    return new iResponse(ret.Content);
                else
                    return new iResponse(ret.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(ret.Content, ret.ErrorCode);
            }
        }
        /// <summary>
        /// 判断24V状态是否OK(24V总线供电)
        /// </summary>
        /// <returns>0-操作成功(24V总线供电)  其他-操作失败</returns>
        public iResponse Is24VBus()
        {
            iResponse<Power24VState> ret = Get24VState();
            if (ret.IsCorrect)
            {
                // Success only for the bus-powered state; any other state, an overheated
                // supply included, gives Fault3003.
                if (ret.Result == Power24VState.Bus)
                    return new iResponse(ret.Content);
                else
                    return new iResponse(ret.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(ret.Content, ret.ErrorCode);
            }
        }
        /// <summary>
        /// 读取开关电测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<SwitchActionValue> GetMeasureValue_SwitchActionValue()
        {
            // The reply is a single integer code for the switch state.
            string cmd = "READ:SWITch:VALue?";
            return OnExecute<SwitchActionValue>(
                delegate(string[] returnValue, out SwitchActionValue value)
                {
                    int Count = 0;
                    SwitchActionValue result = SwitchActionValue.OFF;
                    // An unparsable reply yields INVALID, while a parsed number outside 0 to 2
                    // keeps the OFF default; both are returned as correct responses.
                    if (int.TryParse(returnValue[0], out Count))
                    {
                        switch (Count)
                        {
                            case 0: result = SwitchActionValue.OFF; break;
                            case 1: result = SwitchActionValue.ON; break;
                            case 2: result = SwitchActionValue.INVALID; break;
                        }

                        value = result;
                        return true;
                    }
                    else
                    {
                        value = SwitchActionValue.INVALID;
                        return true;
                    }
                }, cmd);
        }
        /// <summary>
        /// 开关信号清零
        /// </summary>
        /// <returns></returns>
        public iResponse SwitchZero()
        {
            // Clears the device's recorded switch actions; nothing is read back except what
            // InnerSetParameter checks.
            string cmd = "DIAGnostic:MULTimeter:CLS:STACtions";
            // The expected reply text "OK" is handed to InnerSetParameter together with the
            // command.
            return InnerSetParameter("OK", cmd);
        }
        /// <summary>
        /// 自动校准 设置量值区域 (开关) 
        /// 设置反馈信号pressureRangeDown下限，pressureRangeUp上限
        /// </summary>
        /// <param name="pressureRangeDown"></param>
        /// <param name="pressureRangeUp"></param>
        /// <returns></returns>
        public iResponse SetSwitchAutoCalibrationPressureRange(double pressureRangeDown, double pressureRangeUp)
        {
            // Sends "MEASure:SCALar:SWITch:PARameter <down>,<up>". The doubles are formatted with
            // the invariant culture, so the decimal separator is always a point.
            string cmd = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1},{2}", "MEASure:SCALar:SWITch:PARameter ", pressureRangeDown, pressureRangeUp);

            // No range check is made here, so a lower limit above the upper one is sent as given.
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 自动校准 设置量值区域(开关)
        /// </summary>
        /// <param name="state">打开关闭</param>
        /// <returns>返回自动校准 设置量值区域 (开关)</returns>
        public iResponse SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState state)
        {
            // Shorthand that always uses PressureSwitchAutoCalibrationMode.Mode1.
            return SetSwitchAutoCalibrationState(state, PressureSwitchAutoCalibrationMode.Mode1);
        }
        /// <summary>
        /// 自动校准 设置量值区域(开关)
        /// </summary>
        /// <param name="state">打开关闭</param>
        /// <param name="mode">进行比较模式</param>
        /// <returns>返回自动校准 设置量值区域 (开关)</returns>
        public iResponse SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState state, PressureSwitchAutoCalibrationMode mode)
        {
            // Both enums are sent as their integer values, separated by a comma; the format uses
            // the current culture, which does not matter for integers.
            string cmd = string.Format("{0}{1},{2}", "MEASure:SCALar:SWITch:MODE ", (int)state, (int)mode);
            return OnExecuteCheckError(cmd);
        }

        #region Enhanced Calibration
        /// <summary>
        /// 电子校准,针对单个物理传感器
        /// 需要分量程逐一进行
        /// 建议值：P1约等于下限，P2约等于上限 , 一般取 3
        /// </summary>
        /// <param name="data">根据data进行多采样系数对应计算</param>
        /// <returns></returns>
        public iResponse ECal_SetCalData(MultimeterCalData data)
        {
            // Writes the calibration data as text from data.ToString(); the read-back query names
            // only the measure item with the same fixed numeric prefix.
            string cmd = "CALibration:MULTimeter:DATA 3721," + data.ToString();
            string cmdCheckRight = "CALibration:MULTimeter:DATA? 3721," + data.Item.ToString();

            // The check handler decides whether the read-back matches what was written; returning
            // false marks the write as unconfirmed.
            AnalyseReturnValueHandler_Check<MultimeterCalData> checkRightHandler = new AnalyseReturnValueHandler_Check<MultimeterCalData>
                (delegate(string[] returnValue, MultimeterCalData parameter)
                {
                    // Fields 0 to 8 are read, so at least nine comma-separated fields are needed;
                    // shorter replies fail the check.
                    string[] strArray = returnValue[0].Split(',');
                    if (strArray.Length > 8)
                    {
                        double item = double.NaN;
                        double x0 = double.NaN;
                        double y0 = double.NaN;
                        double x1 = double.NaN;
                        double y1 = double.NaN;
                        double k = double.NaN;
                        int year = 0;
                        int month = 0;
                        int day = 0;
                        // Parsing stops at the first field that is not a number, and the check
                        // then fails.
                        if (
                            iAnalyzer.ICStringToDouble(strArray[0], out item)
                            && iAnalyzer.ICStringToDouble(strArray[1], out x0)
                            && iAnalyzer.ICStringToDouble(strArray[2], out y0)
                            && iAnalyzer.ICStringToDouble(strArray[3], out x1)
                            && iAnalyzer.ICStringToDouble(strArray[4], out y1)
                            && iAnalyzer.ICStringToDouble(strArray[5], out k)
                            && int.TryParse(strArray[6], out year)
                            && int.TryParse(strArray[7], out month)
                            && int.TryParse(strArray[8], out day)
                            )
                        {
                            // The read-back values are regrouped as {item, x0, y0} and {x1, y1, k}
                            // with a fixed 3 and the device date; new DateTime throws if year,
                            // month and day do not form a valid date, instead of returning false.
                            MultimeterCalData data_after = new MultimeterCalData(data.Item, 3, new List<double>() { item, x0, y0 }, new List<double>() { x1, y1, k }, new DateTime(year, month, day));
                            // Compared with the == operator of MultimeterCalData against the data
                            // passed in; any difference leaves the write unconfirmed.
                            if (data_after == parameter)
                                return true;
                        }
                    }
                    // Reached when the reply is too short, a field does not parse, or the rebuilt
                    // data differs from the parameter.
                    return false;
                });
            
            // The write command and the read-back query are passed together so the handler can
            // check the write against the device's reply.
            return OnExecute<MultimeterCalData>(checkRightHandler, data, cmd, cmdCheckRight);
        }
        /// <summary>
        /// 电子校准读取校准数据,针对单个物理传感器
        /// 需要分量程逐一进行
        /// </summary>
        /// <param name="item">测量项目</param>
        /// <returns></returns>
        public iResponse<MultimeterCalData> ECal_GetCalData(MeasureItem item)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // The item's enum name is sent as text after the same numeric prefix used when
            // writing.
            string cmd = "CALibration:MULTimeter:DATA? 3721," + item.ToString();
            // Field 0 is skipped; the item in the result comes from the argument, not from the
            // reply.
            AnalyseReturnValueHandler<MultimeterCalData> AnalyseReturnValue = 
                delegate(string[] returnValue, out MultimeterCalData value)
                {
                    string[] strArray = returnValue[0].Split(',');
                    // This reply is read as item followed by x0, y0, x1, y1, k, year, month, day
                    // from fields 1 to 8, so more than eight fields are required.
                    if (strArray.Length > 8)
                    {
                        double x0 = double.NaN;
                        double y0 = double.NaN;
                        double x1 = double.NaN;
                        double y1 = double.NaN;
                        double k = double.NaN;
                        int year = 0;
                        int month = 0;
                        int day = 0;
                        if (iAnalyzer.ICStringToDouble(strArray[1], out x0)
                            && iAnalyzer.ICStringToDouble(strArray[2], out y0)
                            && iAnalyzer.ICStringToDouble(strArray[3], out x1)
                            && iAnalyzer.ICStringToDouble(strArray[4], out y1)
                            && iAnalyzer.ICStringToDouble(strArray[5], out k)
                            && int.TryParse(strArray[6], out year)
                            && int.TryParse(strArray[7], out month)
                            && int.TryParse(strArray[8], out day)
                            )
                        {
                            // The result always carries 3 and the argument's item; an invalid
                            // year, month or day makes new DateTime throw instead of failing the
                            // parse.
                            value = new MultimeterCalData(item, 3, new List<double>() { x0, y0 }, new List<double>() { x1, y1 }, new DateTime(year, month, day));
                            return true;
                        }
                    }
                    // A short or unparsable reply is refused (Fault3001) instead of returning an
                    // invalid value.
                    value = MultimeterCalData.Empty;
                    return false;
                };

            // This read can fail on reply content, unlike most reads in this file, whose delegates
            // always return true.
            return OnExecute<MultimeterCalData>(AnalyseReturnValue, cmd);
        }
        /// <summary>
        /// CalibrationMULTimeter 恢复出厂校准数据
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public iResponse ECal_ResumeCalData(MeasureItem item)
        {
            List<iResult> results = new List<iResult>();
            // Sent as a plain non-query; nothing is read back to confirm the preset, and the one
            // result is wrapped as the response.
            iResult result = base.ExetuteNonQuery("CALibration:MULTimeter:PRESet " + item.ToString());
            results.Add(result);

            return new iResponse(results);
        }
        #endregion

        #region 与HART有关的指令
        /// <summary>
        /// 搜索二线制变送器
        /// </summary>
        /// <param name="state">搜索状态</param>
        /// <returns></returns>
        public iResponse SearchHart(SearchState state)
        {
            List<iResult> results = new List<iResult>();
            // The SearchState enum name is sent as text; every value is accepted here, unlike
            // SearchPA.
            iResult result = base.ExetuteNonQuery("APP:HART:SEARCH " + state.ToString());
            results.Add(result);

            return new iResponse(results);
        }
        /// <summary>
        /// 设置二线制变送器供电方式
        /// </summary>
        /// <param name="mode">供电方式</param>
        /// <returns></returns>
        public iResponse SetHartSupplyMode(PowerSupplyMode mode)
        {
            string modeCMD = string.Empty;
            // Auto, External and Inner map to 1, 2 and 3; any other mode is refused with Fault4000
            // and nothing is sent.
            if (mode == PowerSupplyMode.Auto)
                modeCMD = "1";
            else if (mode == PowerSupplyMode.External)
                modeCMD = "2";
            else if (mode == PowerSupplyMode.Inner)
                modeCMD = "3";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmd = "APP:HART:SUPPLYMODE " + modeCMD;

            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取二线制变送器供电方式
        /// </summary>
        /// <returns>返回二线制变送器供电方式</returns>
        public iResponse<PowerSupplyMode> GetHartSupplyMode()
        {
            // Reads back the codes written by SetHartSupplyMode.
            string cmd = "APP:HART:SUPPLYMODE?";
            return OnExecute(delegate(string[] returnValue, out PowerSupplyMode value)
            {
                PowerSupplyMode result = PowerSupplyMode.UnKnown;
                // Matched with Contains in the order 1, 2, 3, so a reply holding several digits
                // takes the first that appears in this order; no match gives UnKnown.
                if (returnValue[0].Contains("1"))
                {
                    result = PowerSupplyMode.Auto;
                }
                else if (returnValue[0].Contains("2"))
                {
                    result = PowerSupplyMode.External;
                }
                else if (returnValue[0].Contains("3"))
                {
                    result = PowerSupplyMode.Inner;
                }
                value = result;
                return true;
            }, cmd);
            
        }
        /// <summary>
        /// 搜索到的HART设备并返回地址
        /// </summary>
        /// <returns></returns>
        public iResponse<List<int>> GetHartDevices()
        {
            // All attempts' raw results are gathered in results and returned together, whether the
            // list is found or not.
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] infor = new string[0];
            string cmd = "APP:HART:DEVICES?";
            int j = 0;
            // Each pass sends the query afresh; j counts failed passes, so with RetryCount 2 the
            // query is sent at most three times.
            while (true)
            {
                iResult result = Execute(cmd);
                results.Add(result);

                // The reply is a count followed by one ';'-separated entry per device, with CR, LF
                // and NUL removed first.
                infor = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(';');
                if (infor.Length < 1)
                {
                    error = iErrorCode.Fault2001;
                }

                double count = double.NaN;
                // A non-numeric count sets Fault3001 and leads to a retry.
                if (iAnalyzer.ICStringToDouble(infor[0], out count))
                {
                    // A zero count ends the search at once with an empty list and a correct
                    // response.
                    if (count.Equals(0))
                    {
                        return new iResponse<List<int>>(results, new List<int>());
                    }
                    else if (infor.Length - 1 < count)
                    {
                        // Fewer entries than the count announces is Fault2001 and triggers a
                        // retry; more entries than announced is allowed.
                        error = iErrorCode.Fault2001;
                    }
                    else
                    {
                        List<int> result_Hart = new List<int>();
                        bool isRight = true;

                        // Every entry after the count is read, not just the announced number; for
                        // "2;5,a;7,b" the addresses are 5 and 7.
                        for (int i = 1; i < infor.Length; i++)
                        {
                            string[] content = infor[i].Split(',');
                            // Each entry needs at least two comma fields; the address is the
                            // first.
                            if (content.Length < 2)
                            {
                                isRight = false;
                                error = iErrorCode.Fault2001;
                                continue;
                            }

                            int address = -1;
                            // A bad entry does not stop the loop, so the error kept is that of the
                            // last bad entry, and the whole pass is retried.
                            if (!int.TryParse(content[0], out address))
                            {
                                isRight = false;
                                error = iErrorCode.Fault3001;
                                continue;
                            }
                            result_Hart.Add(address);
                        }
                        // The list is returned only when every entry parsed; otherwise the partial
                        // list is dropped.
                        if (isRight)
                        {
                            return new iResponse<List<int>>(results, result_Hart);
                        }
                    }
                }
                else
                {
                    error = iErrorCode.Fault3001;
                }
                j++;
                // After the last allowed pass the loop ends without a final sleep.
                if (j > RetryCount)
                {
                    break;
                }
                // Blocks the calling thread for RetryTimeSpan between passes.
                Thread.Sleep(RetryTimeSpan);
            }

            // The error is the one set by the last failed pass.
            return new iResponse<List<int>>(results, error);
        }
        /// <summary>
        /// 与搜索到的二线制变送器建立连接
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse ConnectHartDevice(int address)
        {
            List<iResult> results = new List<iResult>();
            // The address is sent in decimal with no range check.
            iResult result = base.ExetuteNonQuery("APP:HART:CONnect " + address.ToString());
            results.Add(result);
            return new iResponse(results);
        }
        /// <summary>
        /// 读取二线制变送器设备信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHartDeviceInfo()
        {
            string cmd = "APP:HART:ONLDEVice:INFO?";
            // The INFO, SENSor and OUTput reads, and the PROFIBUS parameter reads, all use the
            // same iPolicy arguments and return the raw reply string unparsed.
            return OnExecute(new iPolicy(4000, 50, 1, 
                Policy.Eof), cmd);
        }
        /// <summary>
        /// 读取二线制变送器设备传感器信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHartDeviceSensorInfo()
        {
            string cmd = "APP:HART:ONLDEVice:SENSor?";
            return OnExecute(new iPolicy(4000, 50, 1, 
                Policy.Eof), cmd);
        }
        /// <summary>
        /// 读取二线制变送器设备输出信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHartDeviceOutputInfo()
        {
            string cmd = "APP:HART:ONLDEVice:OUTput?";
            return OnExecute(new iPolicy(4000, 50, 1,  
                Policy.Eof), cmd);
        }
        /// <summary>
        /// 读取搜索到的二线制变送器设备的全部信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHartDeviceAllInfo()
        {
            string cmd1 = "APP:HART:ONLDEVice:INFO?";
            string cmd2 = "APP:HART:ONLDEVice:SENSor?";
            string cmd3 = "APP:HART:ONLDEVice:OUTput?";
            // The three queries run in one call in this order, and the combined reply is returned
            // as a single string.
            return OnExecute(new iPolicy(4000, 50, 1,  
                Policy.Eof), 
                cmd1, cmd2, cmd3);
        }
        /// <summary>
        /// 读取连接的二线制变送器设备的过程信息
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo(HartProcessItem item)
        {
            // ASTERISK is refused with Fault4000 before anything is sent.
            if (item == HartProcessItem.ASTERISK)
            {
                return new iResponse<ValueAndUnit>(new List<iResult>(), iErrorCode.Fault4000);
            }
            // The item is sent as its integer value, unlike GetPADeviceProcessInfo, which sends
            // the enum name.
            string cmd = "APP:HART:ONLDEVice:PROCess? " + ((int)item).ToString();

            AnalyseReturnValueHandler<ValueAndUnit> handler = delegate(string[] returnValue, out ValueAndUnit vau) 
            {
                // The reply is expected as value,unit; any shortfall gives an Invalid value with
                // an empty unit, still as a correct response.
                string[] infor = returnValue[0].Split(',');
                if (infor.Length < 2)
                {
                    vau = new ValueAndUnit(ValueAndUnit.Invalid, string.Empty);
                    return true;
                }

                double value = double.NaN;
                if (!iAnalyzer.ICStringToDouble(infor[0], out value))
                {
                    vau = new ValueAndUnit(ValueAndUnit.Invalid, string.Empty);
                    return true;
                }

                HartUnit hartUnit = HartUnit.INVALID;
                // The unit must also be recognised by ICStringToHartUnit; a valid number with an
                // unknown unit is still reported as Invalid.
                if (!iAnalyzer.ICStringToHartUnit(infor[1], out hartUnit))
                {
                    vau = new ValueAndUnit(ValueAndUnit.Invalid, string.Empty);
                    return true;
                }

                // The HART unit is converted with ToDevice before being stored, so for
                // "12.5,<unit>" the result is 12.5 in the converted unit.
                ValueAndUnit vu = new ValueAndUnit(value, hartUnit.ToDevice());
                vau = vu;
                return true;
            };
            return OnExecute<ValueAndUnit>(handler, new iPolicy(4000, 50, 1,  
                Policy.Eof), cmd);
        }
        /// <summary>
        /// 退出Hart监控模式
        /// </summary>
        /// <returns></returns>
        public iResponse ExitHart()
        {
            List<iResult> results = new List<iResult>();
            iResult result = base.ExetuteNonQuery("APP:HART:EXIT");
            results.Add(result);

            return new iResponse(results);
        }
        /// <summary>
        /// 设置二线制变送器输出参数
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        public iResponse SetHartOutputParameter(string parameterName, string parameterValue)
        {
            List<iResult> results = new List<iResult>();
            // Name and value are joined with a comma and sent unquoted, so text containing commas
            // would change how the command reads.
            iResult result = base.ExetuteNonQuery("APP:HART:ONLDEVice:OUTput " + parameterName + "," + parameterValue);
            results.Add(result);

            return new iResponse(results);
        }
        #endregion

        #region 与Profibus有关的指令
        public iResponse<bool> IsProfibusEnable()
        {
            string cmd = "DIAGnostic:Features:PROFIBUS?";
            return OnExecute<bool>(
                delegate(string[] returnValue, out bool value)
                {
                    int result = -1;
                    // Only the first comma field of the reply is checked.
                    if (int.TryParse(returnValue[0].Split(',')[0], out result))
                    {
                        if (result==0)
                        {
                            value = false;
                            return true;
                        }
                        else if (result ==1)
                        {
                            value = true;
                            return true;
                        }
                    }
                    // Codes other than 0 and 1, and unparsable replies, also give false with a
                    // correct response, so they look the same as a disabled feature.
                    value = false;
                    return true;
                }
                , cmd);
        }
        /// <summary>
        /// 搜索PROFIBUS
        /// </summary>
        /// <param name="state">搜索状态</param>
        /// <returns></returns>
        public iResponse SearchPA(SearchState state)
        {
            List<iResult> results = new List<iResult>();
            // SearchState.Zero is refused with Fault4000 and an empty result list before anything
            // is sent.
            if(state == SearchState.Zero)
                return new iResponse(results,iErrorCode.Fault4000);

            // Other states are sent by enum name, as in SearchHart.
            iResult result = base.ExetuteNonQuery("APP:PROFIBUS:SEARCH " + state.ToString());
            results.Add(result);

            return new iResponse(results);
        }
        /// <summary>
        /// 设置Profibus变送器供电方式
        /// </summary>
        /// <param name="mode">供电方式</param>
        /// <returns></returns>
        public iResponse SetPASupplyMode(PASupplyMode mode)
        {
            string modeCMD = string.Empty;
            // PA maps to 1 and Normal to 2; any other mode is refused with Fault4000 without
            // sending.
            if (mode == PASupplyMode.PA)
                modeCMD = "1";
            else if (mode == PASupplyMode.Normal)
                modeCMD = "2";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmd = "APP:PROFIBUS:SUPPLYMODE " + modeCMD;
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取Profibus变送器供电方式
        /// </summary>
        /// <returns>返回二线制变送器供电方式</returns>
        public iResponse<PASupplyMode> GetPASupplyMode()
        {
            string cmd = "APP:PROFIBUS:SUPPLYMODE?";
            return OnExecute(delegate(string[] returnValue, out PASupplyMode value)
            {
                PASupplyMode result = PASupplyMode.UnKnown;
                // Contains is checked for 1 before 2, so a reply holding both digits reads as PA;
                // neither gives UnKnown.
                if (returnValue[0].Contains("1"))
                {
                    result = PASupplyMode.PA;
                }
                else if (returnValue[0].Contains("2"))
                {
                    result = PASupplyMode.Normal;
                }
                value = result;
                return true;
            }, cmd);
        }
        /// <summary>
        /// 搜索到的Profibus设备及地址
        /// </summary>
        /// <returns></returns>
        public iResponse<List<int>> GetPADevices()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] infor = new string[0];
            string cmd = "APP:PROFIBUS:DEVICES?";

            int j = 0;
            // Same retry loop as GetHartDevices: j counts failed passes, capped by RetryCount,
            // with RetryTimeSpan between passes.
            while (true)
            {
                iResult result = Execute(cmd);
                results.Add(result);
                infor = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(';');
                if (infor.Length < 1)
                {
                    error = iErrorCode.Fault2001;
                }

                double count = double.NaN;
                if (iAnalyzer.ICStringToDouble(infor[0], out count))
                {
                    if (count.Equals(0))
                    {
                        return new iResponse<List<int>>(results, new List<int>());
                    }
                    else if (infor.Length - 1 < count)
                    {
                        error = iErrorCode.Fault2001;
                    }
                    else
                    {
                        List<int> result_pa = new List<int>();
                        bool isRight = true;

                        for (int i = 1; i < infor.Length; i++)
                        {
                            string[] content = infor[i].Split(',');
                            // PROFIBUS entries need at least four comma fields, where HART entries
                            // need two; only the first, the address, is kept.
                            if (content.Length < 4)
                            {
                                error = iErrorCode.Fault2001;
                                isRight = false;
                                continue;
                            }

                            int address = -1;
                            if (!int.TryParse(content[0], out address))
                            {
                                error = iErrorCode.Fault3001;
                                isRight = false;
                                continue;
                            }
                            result_pa.Add(address);
                        }
                        if (isRight)
                        {
                            return new iResponse<List<int>>(results, result_pa);
                        }
                    }
                }
                else
                {
                    error = iErrorCode.Fault3001;
                }
                j++;
                if (j > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // Carries the error of the last failed pass together with the results of every pass.
            return new iResponse<List<int>>(results, error);
        }
        /// <summary>
        /// 与搜索到的Profibus变送器建立连接
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse ConnectPADevice(int address)
        {
            List<iResult> results = new List<iResult>();
            // The address is sent in decimal with no range check.
            iResult result = base.ExetuteNonQuery("APP:PROFIBUS:CONnect " + address.ToString());
            results.Add(result);

            return new iResponse(results);
        }
        /// <summary>
        /// 读取Profibus变送器出厂序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetPADeviceSerialNumber()
        {
            string cmd = "APP:PROFIBUS:ONLDEVice:PARAmeter? PHYS_SERIAL_NUM";
            // Reads the PHYS_SERIAL_NUM parameter of the online device and returns the reply
            // unparsed.
            return OnExecute(new iPolicy(4000, 50, 1,  
                Policy.Eof), cmd);
        }
        /// <summary>
        /// 读取在线设备的全部基本参数
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetPADeviceAllInfo()
        {
            string cmd1 = "APP:PROFIBUS:DEVICES?";
            string cmd2 = "APP:PROFIBUS:ONLDEVice:PARAmeter? PHYS_SERIAL_NUM";
            string cmd3 = "APP:PROFIBUS:ONLDEVice:PARAmeter? TRANS1_SENSOR_LO_LIM";
            string cmd4 = "APP:PROFIBUS:ONLDEVice:PARAmeter? TRANS1_SENSOR_HI_LIM";
            string cmd5 = "APP:PROFIBUS:ONLDEVice:PARAmeter? TRANS1_SENSOR_UNIT";
            // The device list comes first, then the serial number, sensor low and high limits and
            // sensor unit, all returned as one string.
            return OnExecute(new iPolicy(4000, 50, 1,  
                Policy.Eof), 
                cmd1, cmd2, cmd3, cmd4, cmd5);
        }
        /// <summary>
        /// 读取连接的设备的全部过程信息
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetPADeviceProcessInfo(PAProcessItem item)
        {
            // The PAProcessItem enum name is sent as text.
            string cmd = "APP:PROFIBUS:ONLDEVice:PROCess? " + item.ToString();

            AnalyseReturnValueHandler<ValueAndUnit> handler = delegate(string[] returnValue, out ValueAndUnit value)
            {
                string[] infor = returnValue[0].Split(',');
                // A reply with fewer than two comma fields gives an Invalid value with an empty
                // unit, still as a correct response.
                if (infor.Length < 2)
                {
                    value = new ValueAndUnit(ValueAndUnit.Invalid, string.Empty);
                    return true;
                }
                value = new ValueAndUnit();
                return true;
            };
            return OnExecute<ValueAndUnit>(handler, new iPolicy(4000, 50, 1,  
                Policy.Eof), cmd);
        }
        /// <summary>
        /// 退出Profibus监控模式
        /// </summary>
        /// <returns></returns>
        public iResponse ExitPA()
        {
            List<iResult> results = new List<iResult>();
            iResult result = base.ExetuteNonQuery("APP:PROFIBUS:EXIT");
            results.Add(result);

            return new iResponse(results);
        }
        #endregion

        #region Startup Mode
        /// <summary>
        /// 进入远程模式
        /// </summary>
        /// <param name="supplyMode"></param>
        /// <returns></returns>
        public bool StartRemoteMode(Selbera.Comm.HartProtocal.PowerSupplyMode supplyMode)
        {
            // The supply mode is sent as its integer value after the MODE command.
            iResponse<string> resp = OnExecute(
                string.Format("{0} {1}", "DIAGnostic:HART:MODE", (int)supplyMode)
                );
            // Only an exact "1" reply counts as success; an error or any other text gives false.
            if (resp.IsCorrect && resp.Result == "1")
                return true;
            else
                return false;
        }
        /// <summary>
        /// 进入远程模式的轮询
        /// </summary>
        /// <returns></returns>
        public Selbera.Comm.HartProtocal.HartIdentifier Polling()
        {
            Selbera.Comm.HartProtocal.HartIdentifier hartIdentifier = null;
            // Builds a polling request, passing 0, and sends it Base64-encoded in quotes through
            // the device's FORWard command.
            byte[] requestFrame = Selbera.Comm.HartProtocal.HartParser.CreateRequestBytesForPolling(0);
            string requestBase64Str = Convert.ToBase64String(requestFrame);

            // The device returns the HART reply as a status, a comma and the Base64 frame in
            // double quotes.
            iResponse<string> resp = OnExecute(
                "DIAGnostic:HART:FORWard \"" + requestBase64Str + "\"");
            if (resp != null && resp.IsCorrect)
            {
                string[] respArray = resp.Result.Split('\"');
                // Split on double quotes, a reply like 1,"QUJD" gives "1," then the frame; any
                // other status returns null.
                if (respArray[0] != "1,")
                {
                    return hartIdentifier;
                }
                // A malformed Base64 frame makes Convert.FromBase64String throw rather than return
                // null.
                byte[] respFrame = Convert.FromBase64String(respArray[1]);
                hartIdentifier = Selbera.Comm.HartProtocal.HartParser.ParseResponseFrameForPolling(respFrame, 0);
            }
            return hartIdentifier;
        }
        /// <summary>
        /// Needs the identifier returned by Polling; the request is built for that device and sent
        /// through the same Base64 FORWard command.
        /// </summary>
        public Selbera.Comm.HartProtocal.OutputInfo GetDeviceInfo(Selbera.Comm.HartProtocal.HartIdentifier identifier)
        {
            Selbera.Comm.HartProtocal.OutputInfo outputInfo = null;
            // The same parser object that builds the request later decodes the reply.
            Selbera.Comm.HartProtocal.HartParser hartParser = new Selbera.Comm.HartProtocal.HartParser(identifier);
            byte[] requestFrame = hartParser.CreateRequestBytesForReadingOutputInfo();
            string requestBase64Str = Convert.ToBase64String(requestFrame);
            iResponse<string> resp = OnExecute(
                "DIAGnostic:HART:FORWard \"" + requestBase64Str + "\"");
            // resp is used without the null check that Polling makes.
            if (resp.IsCorrect)
            {
                string[] respArray = resp.Result.Split('\"');
                // Only a "1," status is decoded; any other reply leaves outputInfo null.
                if (respArray[0] == "1,")
                {
                    byte[] respFrame = Convert.FromBase64String(respArray[1]);
                    hartParser.ParseResponseFrameForReadingOutputInfo(respFrame, 0, out outputInfo);
                }
            }
            // Null when the command failed or the status was not "1,"; otherwise whatever the
            // parser wrote to outputInfo.
            return outputInfo;
        }
        #endregion
    }
}
