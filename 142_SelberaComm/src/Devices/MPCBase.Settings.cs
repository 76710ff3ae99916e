/*
 * Extends the MPC device with settings and status commands. Each one is built as a SCPI-style text
 * string and sent through the base device's execute helpers, and the outcome comes back wrapped in
 * an iResponse. Queries pair a command with a parser, and most setters go through
 * OnExecuteCheckError. Many Is* methods turn a read state into plain success or Fault3003, so
 * callers can use them as checks. Compound operations such as model detection, range switching and
 * rate setting chain several calls and gather the returned iResults into one list, so a failed
 * step still reports the exchanges made before it. Pressure setters look up the unit code first
 * and send the unit command before the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selbera.Comm.Commander;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.MPC;
using Selbera.Domain.DataProcessing;


namespace Selbera.Comm.Devices
{
    public partial class MPCBase : SCPIBaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable,
        ISerialNumberModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable,
        IBuzzerSettable, ILanguageModifiable, IResettable, IRestartable, IPressureMeasurementReadable,
        IPressureControllerDataReadable_PressureData, IPressureControllerDataReadable_AllData, IPressureRangeReadable,
        IPressureRangeDetailedInfoReadable, ISupplyPressureMeasurementReadable, IVacuumPressureMeasurementReadable,
        IAtmosReadable, IPressureUnitModifiable, IPressureZeroable, IPressureSetValueModifiable,
        IPressureControlRangeModifiable, IPressureStableStateReadable, IPressureControlModeModifiable,
        IPressureTypeModifiable, IVentPressureModifiable, IVentable, ITemperatureMeasureValueReadable,
        IExternalPressureModuleSupportable, IMeasureItemChangable_mA, IMeasureItemChangable_V,
        IMeasureItemChangable_mV, IMeasureItemChangable_Switch, IMeasureValueReadable, IMeasureValueReadable_mA,
        IMeasureValueReadable_V, IMeasureValueReadable_mV, IMeasureValueReadable_Switch, I24VStateChangable
    {
        #region Time

        /// <summary>
        /// Reads the device date by pairing the date query with Parsers.ParseDate; the time of day
        /// is read separately by GetSystemTime.
        /// </summary>
        public iResponse<DateTime> GetSystemDate()
        {
            string read = "SYSTem:DATE?";
            return OnExecute<DateTime>(Parsers.ParseDate, read);
        }

        public iResponse SetSystemDate(DateTime date)
        {
            // Year, month and day are joined with commas and no zero padding, so month 3 and day 5
            // go out as "3" and "5". The time-of-day part of date is not sent.
            string c = "SYSTem:DATE " + date.Year.ToString() + "," + date.Month.ToString() + "," + date.Day.ToString();
            return OnExecuteCheckError(c);
        }

        public iResponse<DateTime> GetSystemTime()
        {
            // Queried on its own and parsed by Parsers.ParseTime into a DateTime.
            string c = "SYSTem:TIME?";
            return OnExecute<DateTime>(Parsers.ParseTime, c);
        }

        public iResponse SetSystemTime(DateTime time)
        {
            // Built the same way as the date and ignoring the date part, so 9:05:07 becomes
            // "SYSTem:TIME 9,5,7".
            string c = "SYSTem:TIME " + time.Hour.ToString() + "," + time.Minute.ToString() + "," + time.Second.ToString();
            return OnExecuteCheckError(c);
        }

        #endregion
        #region Model

        /// <summary>
        /// Works out the concrete model from the controller version string. For families that come
        /// in two variants, it also uses the multimeter enable flag. Every iResult from both reads
        /// is collected in result, so the response carries the full exchange whatever the outcome.
        /// </summary>
        public iResponse<DeviceModel> GetDeviceModel()
        {
            List<iResult> result = new List<iResult>();
            iResponse<string> ver_controller = this.GetVersion_Controller();
            result.AddRange(ver_controller.Content);
            if (ver_controller.IsCorrect)
            {
                string model = ver_controller.Result;
                // Matching uses Contains on substrings, so extra text around the family name in
                // the version string does not affect the choice.
                if (model.Contains("MPC-IPLD") || model.Contains("MPC-IPLL") || model.Contains("MPC-IPM"))
                {
                    //IPLD,IPLL,IPM 70/770
                    iResponse<bool> enable_multimeter = this.IsMultimeterEnable();
                    result.AddRange(enable_multimeter.Content);
                    // If the multimeter query fails, its error code is returned instead of
                    // choosing a variant.
                    if (enable_multimeter.IsCorrect)
                    {
                        if (model.Contains("MPC-IPLD"))
                        {
                            // Multimeter enabled selects the base model and disabled selects the
                            // _770S variant; for example, an MPC-IPLD with the flag false yields
                            // IPLD_770S.
                            if (enable_multimeter.Result) return new iResponse<DeviceModel>(result, DeviceModel.IPLD);
                            else return new iResponse<DeviceModel>(result, DeviceModel.IPLD_770S);
                        }
                        else if (model.Contains("MPC-IPLL"))
                        {
                            if (enable_multimeter.Result) return new iResponse<DeviceModel>(result, DeviceModel.IPLL);
                            else return new iResponse<DeviceModel>(result, DeviceModel.IPLL_770S);
                        }
                        else if (model.Contains("MPC-IPM"))
                        {
                            if (enable_multimeter.Result) return new iResponse<DeviceModel>(result, DeviceModel.IPM);
                            else return new iResponse<DeviceModel>(result, DeviceModel.IPM_770S);
                        }
                        else return new iResponse<DeviceModel>(result, iErrorCode.Fault3001);
                    }
                    else
                    {
                        return new iResponse<DeviceModel>(result, enable_multimeter.ErrorCode);
                    }
                }
                else
                {
                    // SPBP, SBMH and SBHH have a single variant and need no multimeter query. A
                    // version string matching none of the listed families gives Fault3001.
                    if (model.Contains("MPC-SPBP")) return new iResponse<DeviceModel>(result, DeviceModel.SPBP);
                    else if (model.Contains("MPC-SPML") || model.Contains("MPC-SPMM") || model.Contains("MPC-SPMH"))
                    {
                        //SPML,SPMM,SPMH
                        iResponse<bool> enable_multimeter = this.IsMultimeterEnable();
                        result.AddRange(enable_multimeter.Content);
                        if (enable_multimeter.IsCorrect)
                        {
                            // Only SPML and SPMH are tested here, because the outer condition
                            // already limits the family to three names, so the final else handles
                            // SPMM. Enabled gives the base model and disabled gives the _820
                            // variant.
                            if (model.Contains("MPC-SPML"))
                            {
                                if (enable_multimeter.Result) return new iResponse<DeviceModel>(result, DeviceModel.SPML);
                                else return new iResponse<DeviceModel>(result, DeviceModel.SPML_820);
                            }
                            else if (model.Contains("MPC-SPMH"))
                            {
                                if (enable_multimeter.Result) return new iResponse<DeviceModel>(result, DeviceModel.SPMH);
                                else return new iResponse<DeviceModel>(result, DeviceModel.SPMH_820);
                            }
                            else
                            {
                                if (enable_multimeter.Result) return new iResponse<DeviceModel>(result, DeviceModel.SPMM);
                                else return new iResponse<DeviceModel>(result, DeviceModel.SPMM_820);
                            }

                        }
                        else
                        {
                            return new iResponse<DeviceModel>(result, enable_multimeter.ErrorCode);
                        }
                    }
                    else if (model.Contains("MPC-SBMH")) return new iResponse<DeviceModel>(result, DeviceModel.SBMH);
                    else if (model.Contains("MPC-SBHH")) return new iResponse<DeviceModel>(result, DeviceModel.SBHH);
                    else return new iResponse<DeviceModel>(result, iErrorCode.Fault3001);
                }
            }
            else
            {
                // A failed version read skips all model checks and returns its own error code with
                // the content gathered so far.
                return new iResponse<DeviceModel>(result, ver_controller.ErrorCode);
            }
        }

        public iResponse<bool> IsMultimeterEnable()
        {
            string read1 = "DIAGnostic:VERSion?";
            string read2 = "DIAGnostic:MULTimeter:ENABle?";
            // Sends the version query followed by the multimeter enable query, passing 2 together
            // with both commands. Parsers.ParseMultimeterEnable builds the boolean from the
            // replies.
            return OnExecute<bool>(Parsers.ParseMultimeterEnable, 2, read1, read2);
        }

        public iResponse<string> GetDeviceType()
        {
            string read = "255:R:OVER";
            // The reply is handed back as a raw string through InnerGetString, without being
            // parsed into another type.
            return this.InnerGetString(read);
        }

        #endregion

        #region 显示

        public iResponse SetDisplayBrightness(double brightness)
        {
            // The brightness is formatted with DataConverter.DoubleToICString rather than ToString
            // before it is appended to the command.
            string c = "DISPlay:BRIGhtness " + DataConverter.DoubleToICString(brightness);
            return this.OnExecuteCheckError(c);
        }

        public iResponse<double> GetDisplayBrightness()
        {
            string c = "DISPlay:BRIGhtness?";
            // The reply is parsed by Parsers.ParseDouble.
            return this.OnExecute<double>(Parsers.ParseDouble, c);
        }

        #endregion

        #region Security

        #region Keyboard

        public iResponse<OpenCloseState> GetKeyboardState()
        {
            string read = "SYSTem:KLOCk?";
            // Open and Close from the KLOCk query are swapped before returning, and
            // IsKeyboardLocked treats Close as locked. So the value here describes the keyboard
            // rather than the lock flag. Values other than Open and Close pass through unchanged.
            iResponse<OpenCloseState> resp = InnerGetOpenCloseState(read);
            if (resp.Result == OpenCloseState.Open)
                resp.Result = OpenCloseState.Close;
            else if (resp.Result == OpenCloseState.Close)
                resp.Result = OpenCloseState.Open;
            return resp;
        }

        public iResponse IsKeyboardLocked()
        {
            // Turns the keyboard state into a check. It succeeds when the state reads Close, gives
            // Fault3003 for any other state, and passes the read's own error through when the
            // query failed.
            iResponse<OpenCloseState> state = this.GetKeyboardState();
            if (state.IsCorrect)
            {
                if (state.Result == OpenCloseState.Close)
                    return new iResponse(state.Content);
                else return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(state.Content, state.ErrorCode);
            }
        }

        public iResponse IsKeyboardUnlocked()
        {
            // Mirror of IsKeyboardLocked, succeeding only when the swapped state reads Open.
            iResponse<OpenCloseState> state = this.GetKeyboardState();
            if (state.IsCorrect)
            {
                if (state.Result == OpenCloseState.Open)
                    return new iResponse(state.Content);
                else return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(state.Content, state.ErrorCode);
            }
        }

        #endregion
        #region Buzzer

        public iResponse<OpenCloseState> GetBuzzerState()
        {
            // The buzzer state is read from a GPIO output query and, unlike the keyboard state, is
            // returned without swapping Open and Close.
            string read = "OUTPut:GPIO14?";
            return OnExecute<OpenCloseState>(Parsers.ParseOpenCloseState, read);
        }

        public iResponse IsBuzzerOpen()
        {
            // Succeeds only on Open; any other state gives Fault3003, and a failed read passes its
            // own error through.
            iResponse<OpenCloseState> state = this.GetBuzzerState();
            if (state.IsCorrect)
            {
                if (state.Result == OpenCloseState.Open)
                    return new iResponse(state.Content);
                else return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(state.Content, state.ErrorCode);
            }
        }

        public iResponse IsBuzzerClose()
        {
            // Same check as IsBuzzerOpen, with Close as the expected state.
            iResponse<OpenCloseState> state = this.GetBuzzerState();
            if (state.IsCorrect)
            {
                if (state.Result == OpenCloseState.Close)
                    return new iResponse(state.Content);
                else return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(state.Content, state.ErrorCode);
            }
        }

        #endregion
        #region Interact

        public iResponse ShowMessageBox(string msg)
        {
            List<iResult> result = new List<iResult>();
            // The message is placed between double quotes as given and sent with ExetuteNonQuery.
            // The single iResult is wrapped with no further error query.
            iResult ris = base.ExetuteNonQuery("DISPlay:MESSagebox \"" + msg + "\"");
            result.Add(ris);
            return new iResponse(result);
        }

        public iResponse SystemUpdate(string filePath)
        {
            List<iResult> result = new List<iResult>();
            // The file path is placed between double quotes in the update command as given.
            iResult ris = base.ExetuteNonQuery(string.Format("DIAGnostic:SYSTem:UPDAte \"{0}\"", filePath));
            result.Add(ris);
            return new iResponse(result);
        }

        public iResponse SystemUpdate()
        {
            List<iResult> result = new List<iResult>();
            // This overload sends a fixed update command with no argument.
            iResult ris = base.ExetuteNonQuery("SYSTem:UPDAte1");
            result.Add(ris);
            return new iResponse(result);
        }

        public iResponse SetDisplayPanel(DisplayPanel panelName)
        {
            // The enum's numeric value, not its name, is sent as the panel number.
            int value = (int)panelName;
            string display = "DISPlay:PANel " + value.ToString();
            return this.OnExecuteCheckError(display);
        }

        public iResponse SetDisplayPanel_ACal(DisplayPanel panelName)
        {
            int value = (int)panelName;
            // The result of the send is discarded, and an empty, successful response is returned
            // whatever the device did.
            base.ExetuteNonQuery(string.Format("DISPlay:PANel {0}", value));
            return new iResponse(new List<iResult>(), true, iErrorCode.Empty);
        }

        public iResponse<bool> GetDeviceIsShowMainForm()
        {
            string display = string.Format("DISPlay:HOME?");
            // Parsers.ParseOK turns the reply into a boolean. The response is rebuilt with the
            // same content, carrying either the error code or the result.
            iResponse<bool> resp = OnExecute<bool>(Parsers.ParseOK, display);
            if (!resp.IsCorrect)
            {
                return new iResponse<bool>(resp.Content, resp.ErrorCode);
            }
            else
                return new iResponse<bool>(resp.Content, resp.Result);
        }

        public iResponse<bool> GetDeviceIsShowMainForm_Supported()
        {
            string display = string.Format("DISPlay:HOME?");
            // Checks the query form of the home command, with the question mark.
            // SetDeviceGoBackToMainForm_Supported checks the plain command form.
            iResponse<bool> resp = IsSupportedCommand(display);
            return resp;
        }

        /// <summary>
        /// 等待设备返回主界面，最长等待5s
        /// </summary>
        /// <returns></returns>
        public iResponse SetDeviceGoBackToMainForm()
        {
            string command = "DISPlay:HOME";
            // A custom iPolicy replaces the default for this one command. On failure the content
            // is rewrapped with the error code, and on success without one.
            iResponse resp = this.OnExecuteCheckError(new iPolicy(5000, 100, 1), command);
            if (!resp.IsCorrect)
            {
                return new iResponse(resp.Content, resp.ErrorCode);
            }
            else
                return new iResponse(resp.Content);
        }

        public iResponse SetDeviceGoBackToMainForm_ACal()
        {
            // Like SetDisplayPanel_ACal, the reply is ignored and a successful empty response is
            // returned.
            base.ExetuteNonQuery("DISPlay:HOME");
            return new iResponse(new List<iResult>(), true, iErrorCode.Empty);
        }

        public iResponse<bool> SetDeviceGoBackToMainForm_Supported()
        {
            string display = string.Format("DISPlay:HOME");
            // Checks the plain command form without the question mark, which may be reported
            // differently from the query form.
            iResponse<bool> resp = IsSupportedCommand(display);
            return resp;
        }

        /// <summary>
        /// 查询一个命令是否已实现
        /// </summary>
        /// <param name="command">要查询的命令</param>
        /// <returns></returns>
        public iResponse<bool> IsSupportedCommand(string command)
        {
            // The default predicate counts any non-empty syntax reply as supported, so an empty
            // reply gives false.
            return IsSupportedCommand(command, c => !string.IsNullOrEmpty(c));
        }

        /// <summary>
        /// 查询一个命令是否已实现
        /// </summary>
        /// <param name="command">要查询的命令</param>
        /// <param name="checkSupported">检查一个命令是否支持的谓词</param>
        /// <returns></returns>
        public iResponse<bool> IsSupportedCommand(string command, Predicate<string> checkSupported)
        {
            // The command is quoted into a syntax-help query. The reply text, not an error flag,
            // decides whether the command counts as supported.
            string com = string.Format("SYSTem:HELP:SYNTax? \"{0}\"", command);
            Func<List<iResult>, iResponse<bool>> createSupportRet = delegate (List<iResult> result)
            {
                // Any reply starting with ':' is taken to mean supported, without consulting the
                // predicate; for example, a reply of ":DISPlay:HOME" gives true. Otherwise the
                // first result's text goes to checkSupported.
                if (!result.Exists(r => r.GetResultString().StartsWith(":")))
                {
                    // The list built below holds exactly one result, so First always has an
                    // element to return here.
                    iResult r = result.First();
                    string ret = r.GetResultString();
                    return new iResponse<bool>(result, checkSupported(ret));
                }
                else
                {
                    return new iResponse<bool>(result, true);
                }
            };

            // Execute is called once, and its single result is wrapped in a list for the delegate.
            iResponse<bool> rr = createSupportRet(new List<iResult> { Execute(com) });
            return rr;
        }

        #endregion
        #endregion

        #region Pressure

        #region 压力范围

        /// <summary>
        /// 获取压力上限
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<Pressure> GetPressureRange_UpperLimit()
        {
            string read = "SENSe:PRESsure:RANGe:UPPer?";
            // The sensing range limit is parsed into a Pressure by InnerGetPressure; the lower
            // limit below uses the same path with its own query.
            return InnerGetPressure(read);
        }

        /// <summary>
        /// 获取压力下限
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<Pressure> GetPressureRange_LowerLimit()
        {
            string read = "SENSe:PRESsure:RANGe:LOWer?";
            return InnerGetPressure(read);
        }

        /// <summary>
        /// 获取压力控制范围上限
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<Pressure> GetPressureControlRange_UpperLimit()
        {
            string read = "SOURce:PRESsure:LIMit:UPPer?";
            // The control range uses the SOURce subsystem, while the setting-range methods further
            // down use CALCulate. The two are separate device values.
            return InnerGetPressure(read);
        }

        /// <summary>
        /// 获取压力控制范围下限
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<Pressure> GetPressureControlRange_LowerLimit()
        {
            string read = "SOURce:PRESsure:LIMit:LOWer?";
            return InnerGetPressure(read);
        }

        /// <summary>
        /// 获取压力控制设定范围上限
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<Pressure> GetPressureControlSettingRange_UpperLimit()
        {
            string read = "CALCulate:PRESsure:LIMit:UPPer?";
            // The setting range limits come from the CALCulate subsystem.
            return InnerGetPressure(read);
        }

        /// <summary>
        /// 获取压力控制设定范围下限
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<Pressure> GetPressureControlSettingRange_LowerLimit()
        {
            string read = "CALCulate:PRESsure:LIMit:LOWer?";
            return InnerGetPressure(read);
        }

        /// <summary>
        /// 获取压力控制设定范围
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<PressureRange> GetPressureControlSettingRange()
        {
            string r1 = "CALCulate:PRESsure:LIMit:LOWer?";
            string r2 = "CALCulate:PRESsure:LIMit:UPPer?";
            // Lower is passed before upper, and InnerGetPressureRange receives the two queries in
            // that order.
            return InnerGetPressureRange(r1, r2);
        }

        /// <summary>
        /// 设置压力控制设定范围上限
        /// </summary>
        /// <param name="p">压力</param>
        /// <returns>调用结果</returns>
        public iResponse SetPressureControlSettingRange_UpperLimit(Pressure p)
        {
            // The -1 is only a placeholder. An unknown unit returns Fault4000 with empty content
            // before any command is sent.
            int unitCode = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitCode = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            // The unit command goes first, so the numeric limit that follows is sent in p.Unit.
            // Nothing here restores the device's previous pressure unit afterwards.
            string command1 = "UNIT:PRESsure " + unitCode.ToString();
            string command2 = "CALCulate:PRESsure:LIMit:UPPer " + DataConverter.DoubleToICString(p.Value);
            return this.OnExecuteCheckError(command1, command2);
        }

        /// <summary>
        /// 设置压力控制设定范围下限
        /// </summary>
        /// <param name="p">压力</param>
        /// <returns>调用结果</returns>
        public iResponse SetPressureControlSettingRange_LowerLimit(Pressure p)
        {
            int unitCode = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit) == true)
                unitCode = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            // Same unit-then-value order as the upper-limit setter.
            string command1 = "UNIT:PRESsure " + unitCode.ToString();
            string command2 = "CALCulate:PRESsure:LIMit:LOWer " + DataConverter.DoubleToICString(p.Value);
            return this.OnExecuteCheckError(command1, command2);
        }

        /// <summary>
        /// 设置压力控制设定范围
        /// </summary>
        /// <param name="range">压力范围</param>
        /// <returns>调用结果</returns>
        public iResponse SetPressureControlSettingRange(PressureRange range)
        {
            int unitCode = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(range.Unit) == true)
                unitCode = UnitIDConverter.UnitCodeDictionary[range.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            // One unit command serves both limits. Lower is sent before upper, and all three
            // commands go through a single OnExecuteCheckError call.
            string command1 = "UNIT:PRESsure " + unitCode.ToString();
            string command2 = "CALCulate:PRESsure:LIMit:LOWer " + DataConverter.DoubleToICString(range.LowerValue);
            string command3 = "CALCulate:PRESsure:LIMit:UPPer " + DataConverter.DoubleToICString(range.UpperValue);
            return this.OnExecuteCheckError(command1, command2, command3);
        }

        /// <summary>
        /// 获取压力控制设定范围使能状态
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<bool> GetPressureControlSettingRangeEnableState()
        {
            string read = "CALCulate:PRESsure:LIMit:STATe?";
            // Parsed by Parsers.ParseBoolean into the enable flag.
            return OnExecute<bool>(Parsers.ParseBoolean, read);
        }

        /// <summary>
        /// 是否启用压力控制设定范围
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse IsPressureControlSettingRangeEnable()
        {
            iResponse<bool> state = this.GetPressureControlSettingRangeEnableState();
            // A failed read passes its error through; true gives success and false gives
            // Fault3003.
            if (!state.IsCorrect) return new iResponse(state.Content, state.ErrorCode);
            else if (state.Result == true)
                return new iResponse(state.Content);
            else
                return new iResponse(state.Content, iErrorCode.Fault3003);
        }

        /// <summary>
        /// 设置压力控制设定范围使能状态
        /// </summary>
        /// <param name="enable"><c>True</c>：使能；<c>False</c>：禁用</param>
        /// <returns>调用结果</returns>
        public iResponse SetPressureControlSettingRangeEnableState(bool enable)
        {
            // The flag is sent as 1 or 0.
            string command = "CALCulate:PRESsure:LIMit:STATe " + (enable ? "1" : "0");
            return this.OnExecuteCheckError(command);
        }

        /// <summary>
        /// 启用压力控制设定范围
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse EnablePressureControlSettingRange()
        {
            return this.SetPressureControlSettingRangeEnableState(true);
        }

        /// <summary>
        /// 禁用压力控制设定范围
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse DisablePressureControlSettingRange()
        {
            return this.SetPressureControlSettingRangeEnableState(false);
        }

        #endregion

        #region 量程不间断

        /// <summary>
        /// 获取当前采用的量程状态
        /// </summary>
        /// <returns></returns>
        /// <remarks>量程状态有高量程，低量程，未知三个状态</remarks>
        public iResponse<PressureRangeState> GetCurrentPressureRangeState()
        {
            // Scans each correct result. The text is trimmed of NUL, CR and LF and parsed as an
            // integer, with 0 meaning High and 1 meaning Low, the same codes
            // SetTargetPressureRangeState sends. Other integers fall through to the next result.
            Func<List<iResult>, iResponse<PressureRangeState>> createRangeState =
                delegate (List<iResult> result)
                {
                    foreach (iResult r in result)
                    {
                        if (r.IsCorrect)
                        {
                            try
                            {
                                string ris = r.GetResultString().Trim('\0', '\r', '\n');
                                int i = int.Parse(ris);
                                switch (i)
                                {
                                    case 0:
                                        return new iResponse<PressureRangeState>(result, PressureRangeState.High);
                                    case 1:
                                        return new iResponse<PressureRangeState>(result, PressureRangeState.Low);
                                    default:
                                        break;
                                }
                            }
                            catch (Exception)
                            {
                                // A non-numeric reply ends the scan with Fault3001.
                                return new iResponse<PressureRangeState>(result, iErrorCode.Fault3001);
                            }
                        }
                    }
                    // When no result holds 0 or 1, including when the single exchange was not
                    // correct, UnKnown is returned as a value rather than through the error-code
                    // constructor.
                    return new iResponse<PressureRangeState>(result, PressureRangeState.UnKnown);
                };
            string read = "DIAGnostic:CONTROLLer:MODule?";
            // Only one query is executed, so the loop above sees one result.
            return createRangeState(new List<iResult> { Execute(read) });
        }

        /// <summary>
        /// 是否处在高压力量程
        /// </summary>
        /// <returns>是或否</returns>
        public iResponse IsHighPressureRangeWorking()
        {
            // UnKnown counts as not high and gives Fault3003, the same as Low.
            iResponse<PressureRangeState> state = this.GetCurrentPressureRangeState();
            if (state.IsCorrect)
            {
                if (state.Result == PressureRangeState.High)
                    return new iResponse(state.Content);
                else
                    return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            else
                return new iResponse(state.Content, state.ErrorCode);
        }

        /// <summary>
        /// 是否处在低压力量程
        /// </summary>
        /// <returns>是或否</returns>
        public iResponse IsLowPressureRangeWorking()
        {
            // Mirror of IsHighPressureRangeWorking, succeeding only on Low.
            iResponse<PressureRangeState> state = this.GetCurrentPressureRangeState();
            if (state.IsCorrect)
            {
                if (state.Result == PressureRangeState.Low)
                    return new iResponse(state.Content);
                else
                    return new iResponse(state.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(state.Content, state.ErrorCode);
            }
        }

        /// <summary>
        /// 设置压力量程状态
        /// </summary>
        /// <param name="state">压力量程状态（高或低）</param>
        /// <returns></returns>
        public iResponse SetTargetPressureRangeState(PressureRangeState state)
        {
            // High maps to "0" and Low to "1". UnKnown, or any other value, returns Fault4000
            // without sending anything.
            string targetState = string.Empty;
            if (state == PressureRangeState.High)
                targetState = "0";
            else if (state == PressureRangeState.Low)
                targetState = "1";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmd = "DIAGnostic:CONTROLLer:MODule " + targetState;
            // InnerSetParameter is given "OK" together with the command, unlike most setters here,
            // which use OnExecuteCheckError.
            return this.InnerSetParameter("OK", cmd);
        }

        /// <summary>
        /// 改变压力范围状态（高到低，低到高）
        /// </summary>
        /// <returns></returns>
        public iResponse ChangePressureRangeState()
        {
            List<iResult> result = new List<iResult>();
            // The code starts default-constructed and is returned as is when the current state is
            // UnKnown; in that case no switch command is sent.
            iErrorCode code = new iErrorCode();
            iResponse<PressureRangeState> rangeState = this.GetCurrentPressureRangeState();
            result.AddRange(rangeState.Content);
            if (rangeState.IsCorrect)
            {
                PressureRangeState target = PressureRangeState.UnKnown;
                // High switches to Low and Low to High. For example, a reading of 0 (High) leads
                // to sending "DIAGnostic:CONTROLLer:MODule 1".
                if (rangeState.Result == PressureRangeState.High) target = PressureRangeState.Low;
                else if (rangeState.Result == PressureRangeState.Low) target = PressureRangeState.High;
                else return new iResponse(result, code);

                iResponse resp = SetTargetPressureRangeState(target);
                // Content from both the read and the write ends up in result, so a failed write
                // still shows the read that preceded it.
                result.AddRange(resp.Content);
                if (resp.IsCorrect)
                {
                    return new iResponse(result);
                }
                else
                {
                    code = resp.ErrorCode;
                }
            }
            else
                code = rangeState.ErrorCode;
            return new iResponse(result, code);
        }

        /// <summary>
        /// 改变压力范围为高压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToHighPressureRangeState()
        {
            return this.SetTargetPressureRangeState(PressureRangeState.High);
        }

        /// <summary>
        /// 改变压力范围为低压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToLowPressureRangeState()
        {
            return this.SetTargetPressureRangeState(PressureRangeState.Low);
        }

        #endregion

        #region 采集控制器
        /// <summary>
        /// 获取压控器中HPM的压力范围
        /// </summary>
        /// <returns>调用结果</returns>
        /// <remarks>该压力范围指HPM的压力范围指示模块中设定的压力范围</remarks>
        public iResponse<PressureRange> GetPressureRange_HPM()
        {
            // Dispatches on the runtime type of FW_IPM. A null or unmatched module fails every
            // type check and gives Fault2003 with empty content, without any exchange.
            if (FW_IPM is CDP)
                return (FW_IPM as CDP).GetPressureRange();
            else if (FW_IPM is DPSBase)
                return (FW_IPM as DPSBase).GetPressureRange();
            else if (FW_IPM is DPSEXBase)
                return (FW_IPM as DPSEXBase).GetPressureRange();
            else return new iResponse<PressureRange>(new List<iResult>(), iErrorCode.Fault2003);
        }

        /// <summary>
        /// 获取压控器中LPM的压力范围
        /// </summary>
        /// <returns>调用结果</returns>
        /// <remarks>该压力范围指LPM的压力范围指示模块中设定的压力范围</remarks>
        public iResponse<PressureRange> GetPressureRange_LPM()
        {
            // Same type dispatch as the HPM range, applied to FW_EPM.
            if (FW_EPM is CDP)
                return (FW_EPM as CDP).GetPressureRange();
            else if (FW_EPM is DPSBase)
                return (FW_EPM as DPSBase).GetPressureRange();
            else if (FW_EPM is DPSEXBase)
                return (FW_EPM as DPSEXBase).GetPressureRange();
            else return new iResponse<PressureRange>(new List<iResult>(), iErrorCode.Fault2003);
        }

        /// <summary>
        /// 获取压控器压力
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse<Pressure> GetPressure_IPM()
        {
            string read = "MEASure:SCALar:PRESsure2?";
            // Uses the PRESsure2 measurement query and parses the reply through InnerGetPressure.
            return InnerGetPressure(read);
        }

        /// <summary>
        /// 设置破坏阀状态
        /// </summary>
        /// <param name="state">目标状态</param>
        /// <returns>调用结果</returns>
        public iResponse SetBreakoverValveState(OpenCloseState state)
        {
            // Open maps to ON and Close to OFF; any other value returns Fault4000 without sending
            // anything.
            string targetState = string.Empty;
            if (state == OpenCloseState.Open)
                targetState = "ON";
            else if (state == OpenCloseState.Close)
                targetState = "OFF";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmd = "DIAGnostic:CONTROLLer:DPHL:STATus " + targetState;
            return this.OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 打开高量程破坏阀
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse OpenBreakoverValve()
        {
            return this.SetBreakoverValveState(OpenCloseState.Open);
        }

        /// <summary>
        /// 关闭高量程破坏阀
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse CloseBreakoverValve()
        {
            return this.SetBreakoverValveState(OpenCloseState.Close);
        }

        #endregion

        #region 第五阶段 控制设置

        /// <summary>
        /// 设置压力速率上限
        /// </summary>
        /// <returns>调用结果</returns>
        public iResponse SetPressureRate(Pressure rate)
        {
            // An unknown rate unit returns Fault4000 before anything is sent.
            int unitCode = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(rate.Unit))
                unitCode = UnitIDConverter.UnitCodeDictionary[rate.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            // Three commands are sent in order: the unit, the slew value in that unit, then the
            // slew type. The type text is the enum member's name from ToString, so renaming
            // PressureRateType.Custom changes what the device receives.
            string command1 = "UNIT:PRESsure " + unitCode.ToString();
            string command2 = "SOURce:PRESsure:SLEW " + DataConverter.DoubleToICString(rate.Value);
            string command3 = "SOURce:PRESsure:SLEW:TYPE " + PressureRateType.Custom.ToString();
            return this.OnExecuteCheckError(command1, command2, command3);
        }

        /// <summary>
        /// 设置压力速率下限
        /// </summary>
        public iResponse SetPressureRateLower()
        {
            // Reads the lower rate with GetPressureRateLower and writes it back through
            // SetPressureRate. The unit, value and Custom type are all sent as part of that write.
            List<iResult> result = new List<iResult>();
            iResponse<Pressure> lower = this.GetPressureRateLower();
            result.AddRange(lower.Content);
            // A failed read returns the read's own response, holding only the read's content, and
            // nothing is written.
            if (!lower.IsCorrect)return lower;
            iResponse resp =this.SetPressureRate(lower.Result);
            result.AddRange(resp.Content);
            // On failure, the write's error code is returned with the content of both steps.
            if (resp.IsCorrect)return new iResponse(result);
            else return new iResponse(result, resp.ErrorCode);
        }

        #endregion

        #endregion
    }
}
