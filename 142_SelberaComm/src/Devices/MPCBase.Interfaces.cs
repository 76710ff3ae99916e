/*
 * Maps pressure-controller and multimeter operations onto SCPI-style text commands sent through
 * the base device. Each getter builds one or more query strings and pairs them with an analyzer
 * delegate that turns the reply fields into a typed result; OnExecute or an Inner helper then
 * sends and parses. Setters first turn the enum or unit argument into command text, return
 * Fault4000 with an empty result list and send nothing when there is no mapping, and then call
 * OnExecuteCheckError. GetPressureControllerData_AllData, SetStandardPressureUnit and
 * GetMeasureValue run their own retry loops using the base's RetryCount and RetryTimeSpan.
 * TotalVent and the Is... checks call the single-command methods and gather every iResult into one
 * response.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.MPC;
using Selbera.Domain.DataProcessing;
using System.Threading;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;

namespace Selbera.Comm.Devices
{
    #region MPCBase
    /// <summary>
    /// MPC设备通讯类
    /// </summary>
    public partial class MPCBase : SCPIBaseDevice
        , Selbera.Comm.Devices.Interface.IVersionReadable
        , Selbera.Comm.Devices.Interface.IVersionStringReadable
        , Selbera.Comm.Devices.Interface.IDevTypeModifiable
        , Selbera.Comm.Devices.Interface.ISerialNumberModifiable
        , Selbera.Comm.Devices.Interface.IManufactureDateModifiable
        , Selbera.Comm.Devices.Interface.ISystemDateTimeModifiable
        , Selbera.Comm.Devices.Interface.IKeyboardLockable
        , Selbera.Comm.Devices.Interface.IBuzzerSettable
        , Selbera.Comm.Devices.Interface.ILanguageModifiable
        , Selbera.Comm.Devices.Interface.IResettable
        , Selbera.Comm.Devices.Interface.IRestartable
        , Selbera.Comm.Devices.Interface.IPressureMeasurementReadable
        , Selbera.Comm.Devices.Interface.IPressureControllerDataReadable_PressureData
        , Selbera.Comm.Devices.Interface.IPressureControllerDataReadable_AllData
        , Selbera.Comm.Devices.Interface.IPressureRangeReadable
        , Selbera.Comm.Devices.Interface.IPressureRangeDetailedInfoReadable
        , Selbera.Comm.Devices.Interface.ISupplyPressureMeasurementReadable
        , Selbera.Comm.Devices.Interface.IVacuumPressureMeasurementReadable
        , Selbera.Comm.Devices.Interface.IAtmosReadable
        , Selbera.Comm.Devices.Interface.IPressureUnitModifiable
        , Selbera.Comm.Devices.Interface.IPressureZeroable
        , Selbera.Comm.Devices.Interface.IPressureSetValueModifiable
        , Selbera.Comm.Devices.Interface.IPressureControlRangeModifiable
        , Selbera.Comm.Devices.Interface.IPressureStableStateReadable
        , Selbera.Comm.Devices.Interface.IPressureControlModeModifiable
        , Selbera.Comm.Devices.Interface.IPressureTypeModifiable
        , Selbera.Comm.Devices.Interface.IVentPressureModifiable
        , Selbera.Comm.Devices.Interface.IVentable
        , Selbera.Comm.Devices.Interface.ITemperatureMeasureValueReadable
        , Selbera.Comm.Devices.Interface.IExternalPressureModuleSupportable
        , Selbera.Comm.Devices.Interface.IMeasureItemChangable_mA
        , Selbera.Comm.Devices.Interface.IMeasureItemChangable_V
        , Selbera.Comm.Devices.Interface.IMeasureItemChangable_mV
        , Selbera.Comm.Devices.Interface.IMeasureItemChangable_Switch
        , Selbera.Comm.Devices.Interface.IMeasureValueReadable
        , Selbera.Comm.Devices.Interface.IMeasureValueReadable_mA
        , Selbera.Comm.Devices.Interface.IMeasureValueReadable_V
        , Selbera.Comm.Devices.Interface.IMeasureValueReadable_mV
        , Selbera.Comm.Devices.Interface.IMeasureValueReadable_Switch
        , Selbera.Comm.Devices.Interface.I24VStateChangable
    {
        #region IPressureMeasurementReadable 接口实现
        /// <summary>
        /// 获取压力值
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.Pressure> GetPressure()
        {
            // The digit after PRESsure selects the channel. This file reads 1 for the main value,
            // 3 for the external module, 4 for supply, 5 for vacuum and 6 for atmosphere, all
            // through InnerGetPressure, which sends the query and parses the reply into a
            // Pressure.
            string cmd = "MEASure:SCALar:PRESsure1?";
            return this.InnerGetPressure(cmd);
        }
        #endregion

        #region IPressureControllerDataReadable_PressureData, IPressureControllerDataReadable_AllData Members
        /// <summary>
        /// 获取压力值
        /// </summary>
        public iResponse<Selbera.Comm.Data.Common.PressureControllerData_PressureData> GetPressureControllerData_PressureData()
        {
            // The three queries are sent as one batch with an expected count of 3. The analyzer
            // reads the replies positionally: values[0] is the stability flag, values[1] the
            // measured pressure and values[2] the set point, so reordering cmd1..cmd3 would mix up
            // the fields.
            string cmd1 = "OUTPut:PRESsure:STABle?";
            string cmd2 = "MEASure:SCALar:PRESsure1?";
            string cmd3 = "SOURce:PRESsure?";
            AnalyseReturnValueHandler<PressureControllerData_PressureData> analyzer = delegate(string[] values, out PressureControllerData_PressureData data)
            {
                data = new PressureControllerData_PressureData();
                // A reply that splits into anything other than exactly three fields fails the
                // parse, and the returned data is a fresh default object.
                if (values == null || values.Length != 3)
                    return false;
                // Only the exact text "1" counts as stable. Any other text, including "0", a
                // padded "1 " or unreadable text, is recorded as UnStable rather than failing the
                // parse.
                if (string.Compare(values[0], "1") == 0)
                    data.PressureStableState = PressureStableState.Stable;
                else
                    data.PressureStableState = PressureStableState.UnStable;//增加了数据异常的检查
                // ICToDoubleByTOP can return null, as the next check shows.
                Pressure mpv = DataConverter.ICToDoubleByTOP<Pressure>(values[1]);
                Pressure spv = DataConverter.ICToDoubleByTOP<Pressure>(values[2]);
                // If either pressure fails to convert, the whole parse fails. A partly filled
                // result, with the stability already set, is never reported as success.
                if (mpv == null || spv == null)
                    return false;
                data.Pressure = mpv;
                data.TargetPressure = spv;
                return true;
            };
            return OnExecute(analyzer, 3, cmd1, cmd2, cmd3);
        }
        public iResponse<Selbera.Comm.Data.Common.PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            //1------------------------------------------------
            // 发送命令 获取控制平台各状态量： "DIAGnostic:MAChine:PRESsure?" 
            string cmd = "DIAGnostic:MAChine:PRESsure?";
            // The diagnostic reply must split on Splitter into exactly seven fields. Field 0 is a
            // state code and fields 1 to 6 are the pressures assigned below in that order.
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureControllerData_AllData> analyzer = delegate(string[] values, out Selbera.Comm.Data.Common.PressureControllerData_AllData data)
            {
                data = new Selbera.Comm.Data.Common.PressureControllerData_AllData();
                if (values == null || values.Length != 7)
                    return false;
                // 3011：开阀命令；3012：关阀命令；3013：已开阀；3014：已关阀；3023：底盘阀到达开阀位置；3024：底盘阀到达关阀位置；
                switch (DataConverter.ToInt16(values[0]))
                {
                    // Each recognised code sets only one of the three state properties. The other
                    // two keep the defaults of the newly created PressureControllerData_AllData.
                    case 3011: data.VentCmdState = Selbera.Comm.Data.Common.OpenCloseState.Open; break;
                    case 3012: data.VentCmdState = Selbera.Comm.Data.Common.OpenCloseState.Close; break;
                    case 3013: data.VentState = Selbera.Comm.Data.Common.OpenCloseState.Open; break;
                    case 3014: data.VentState = Selbera.Comm.Data.Common.OpenCloseState.Close; break;
                    case 3023: data.BaseVentState = Selbera.Comm.Data.Common.OpenCloseState.Open; break;
                    case 3024: data.BaseVentState = Selbera.Comm.Data.Common.OpenCloseState.Close; break;
                    // Any code outside the six listed, including one that fails integer
                    // conversion, sets all three states to Open.
                    default: data.BaseVentState = Selbera.Comm.Data.Common.OpenCloseState.Open; data.VentCmdState = Selbera.Comm.Data.Common.OpenCloseState.Open; data.VentState = Selbera.Comm.Data.Common.OpenCloseState.Open; break;
                }
                // Unlike the pressure-data parser above, these conversions are not null-checked.
                // The parse returns true even when a field does not convert, and the property then
                // holds whatever the converter returned.
                data.PressureL1 = DataConverter.ICToDoubleByTOP<Pressure>(values[1]);
                data.PressureL2 = DataConverter.ICToDoubleByTOP<Pressure>(values[2]);
                data.PressureH = DataConverter.ICToDoubleByTOP<Pressure>(values[3]);
                data.PressureC = DataConverter.ICToDoubleByTOP<Pressure>(values[4]);
                data.PressureT = DataConverter.ICToDoubleByTOP<Pressure>(values[5]);
                data.PressurePID = DataConverter.ICToDoubleByTOP<Pressure>(values[6]);
                return true;
            };
            // The lock is held across every attempt and every retry sleep, so other callers
            // locking ExecuteLock cannot slip commands in between attempts.
            lock (this.ExecuteLock)
            {
                List<Selbera.Comm.Commander.iResult> resultList = new List<Selbera.Comm.Commander.iResult>();
                iErrorCode errorcode = new iErrorCode();
                //读出并分析实际值
                int i = 0;
                //循环
                while (true)
                {
                    // The query goes through this.Policy, so any request timeout set on Policy,
                    // for example by PressureZero, applies to each attempt.
                    Selbera.Comm.Commander.iResult tempresult = base.Execute(this.Policy, cmd);
                    // Every attempt's raw result is kept, so a response after several retries
                    // carries all of them in order, not just the final one.
                    resultList.Add(tempresult);
                    string strValue = string.Empty;
                    //成功解析
                    if (base.AnalyseResult(out strValue, out errorcode, tempresult))
                    {
                        Selbera.Comm.Data.Common.PressureControllerData_AllData data;
                        // A reply that AnalyseResult accepts but the analyzer rejects is not
                        // returned. It is recorded as Fault3001 and retried like a transport
                        // failure.
                        if (analyzer(strValue.Split(Splitter), out data))
                            return new iResponse<Selbera.Comm.Data.Common.PressureControllerData_AllData>(resultList, data);
                        else
                            errorcode = iErrorCode.Fault3001;
                    }
                    // Attempts total RetryCount + 1. For example, with RetryCount = 2 the loop
                    // sends the query at i = 0, 1 and 2, sleeping RetryTimeSpan after the first
                    // two failures, then breaks when i reaches 3.
                    i++;
                    //未达到循环上限，延时后再次循环
                    if (i <= this.RetryCount)
                    {
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                    }
                    //已达到循环上限，结束尝试
                    else
                        break;
                }
                // After the last failure, errorcode holds the outcome of the final attempt only:
                // either the code from AnalyseResult or Fault3001 from a rejected parse. A default
                // data object is returned with it.
                return new iResponse<Selbera.Comm.Data.Common.PressureControllerData_AllData>(resultList, false, errorcode, new Selbera.Comm.Data.Common.PressureControllerData_AllData());
            }
        }
        #endregion

        #region 标准压力
        /// <summary>
        /// 获取标准压力
        /// </summary>
        public iResponse<Pressure> GetStandardPressure()
        {
            // The inner query text is embedded in escaped double quotes within the
            // DIAGnostic:FW:SERial command. InnerGetPressurebyUnit is given Domain.Unit.unknown
            // rather than a concrete unit.
            string cmd = "DIAGnostic:FW:SERial \"MEASURE?\"";
            return this.InnerGetPressurebyUnit(Domain.Unit.unknown, cmd);
        }

        /// <summary>
        /// 获取标准压力单位
        /// </summary>
        public iResponse<Domain.Unit> GetStandardPressureUnit()
        {
            string cmd = "DIAGnostic:FW:SERial \"UNIT:PRESsure?\"";
            AnalyseReturnValueHandler<Domain.Unit> analyzer = delegate(string[] values, out Domain.Unit result)
            {
                result = Domain.Unit.unknown;
                if (values == null || values.Length != 1)
                    return false;
                // Strips CR, LF and NUL characters anywhere in the text, trims and upper-cases it.
                // For example, "abc\r\n\0" becomes "ABC" before matching.
                string unitText = values[0].Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Trim().ToUpper();
                // This is a reverse lookup over the Fluke7050 unit-string table, case-insensitive
                // on both sides. The first entry whose string matches wins, in dictionary
                // enumeration order; text with no match fails the parse and leaves the result as
                // unknown.
                foreach (var pair in Selbera.Comm.Data.Fluke7050.UnitIDConverter.UnitStringDictionary)
                {
                    if (pair.Value.ToUpper() == unitText)
                    {
                        result = pair.Key;
                        return true;
                    }
                }
                return false;
            };
            return OnExecute<Domain.Unit>(analyzer, cmd);
        }

        /// <summary>
        /// 设置标准压力单位
        /// </summary>
        public iResponse SetStandardPressureUnit(Domain.Unit unit)
        {
            // Uses the same Fluke7050 string table as GetStandardPressureUnit, so a unit that can
            // be set can also be recognised when read back.
            List<iResult> resultList = new List<iResult>();
            string strValue = string.Empty;
            iErrorCode errorcode = new iErrorCode();
            string unitValue = string.Empty;
            if (Selbera.Comm.Data.Fluke7050.UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                unitValue = Selbera.Comm.Data.Fluke7050.UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(resultList, iErrorCode.Fault4000);
            // Each pass writes the unit and then reads it back. Success is judged only by the
            // read-back, so a write that reports an error can still succeed if the read shows the
            // requested unit.
            int i = 0;
            while (true)
            {
                //设置单位
                iResult tempresult = base.ExetuteNonQuery(string.Format("DIAGnostic:FW:SERial \"UNIT {0}\"", unitValue));
                // The write result is recorded but not inspected.
                resultList.Add(tempresult);
                // A fixed 50 ms gap separates the write from the read-back query on every pass.
                Thread.Sleep(50);
                //读回单位并比较
                tempresult = base.Execute("DIAGnostic:FW:SERial \"UNIT:PRESsure?\"");
                resultList.Add(tempresult);
                if (base.AnalyseResult(out strValue, out errorcode, tempresult))
                {
                    // The read-back is cleaned the same way as in GetStandardPressureUnit and
                    // compared with the requested string ignoring case. A mismatch sets Fault3001,
                    // and the next pass writes the unit again.
                    string unitText = strValue.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty);
                    if (unitText.Trim().ToUpper() == unitValue.ToUpper())
                        return new iResponse(resultList);
                    errorcode = iErrorCode.Fault3001;
                }
                // Unlike the other retry loops in this file, this one does not take ExecuteLock
                // and calls Execute without this.Policy. A full failure with RetryCount = 2 leaves
                // six results: one write and one read for each of three passes.
                i++;
                //未达到循环上限，延时后再次循环
                if (i <= base.RetryCount)
                    Thread.Sleep(base.RetryTimeSpan);
                //已达到循环上限，结束尝试
                else
                    break;
            }
            // The error code is whatever the last pass left behind: the code from AnalyseResult,
            // or Fault3001 after a mismatched read-back.
            return new iResponse(resultList, errorcode);
        }
        #endregion

        #region IPressureRangeReadable Members
        /// <summary>
        /// 获取压力量程
        /// </summary>
        /// <returns>命令单列表</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // InnerGetPressureRange queries both limits and combines them into one PressureRange.
            // GetPressureControlRange reuses it with different commands.
            string cmd_Lower = "SENSe:PRESsure:RANGe:LOWer?";
            string cmd_Upper = "SENSe:PRESsure:RANGe:UPPer?";
            return this.InnerGetPressureRange(cmd_Lower, cmd_Upper);
        }
        #endregion

        #region IPressureRangeDetailedInfoReadable Members
        /// <summary>
        /// 获取压力量程详细信息
        /// </summary>
        public iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> GetPressureRangeDetailedInfo()
        {
            string cmd1 = "SENSe:PRESsure:RANGe:LOWer?";
            string cmd2 = "SENSe:PRESsure:RANGe:UPPer?";
            string cmd3 = "SENSe:PRESsure:MODE?";
            // The three replies are the lower limit, the upper limit and the pressure mode, in the
            // order of cmd1..cmd3.
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> analyzer = delegate(string[] values, out Selbera.Comm.Data.Common.PressureRangeDetailedInfo data)
            {
                data = new Selbera.Comm.Data.Common.PressureRangeDetailedInfo();
                if (values == null || values.Length != 3)
                    return false;
                // The two-argument ICToDoubleByTOP overload builds a PressureRange from the lower
                // and upper text. The result is not null-checked before the parse reports success.
                data.Range = Domain.DataProcessing.DataConverter.ICToDoubleByTOP<Domain.Mechanics.PressureRange>(values[0], values[1]);
                // The integer is cast to PressureType without validation. C# allows any integer
                // here, so an unexpected mode code yields an undefined enum value rather than a
                // failed parse.
                data.Type = (Selbera.Comm.Data.Common.PressureType)Domain.DataProcessing.DataConverter.ICToInt(values[2]);
                return true;
            };
            return OnExecute(analyzer, 3, cmd1, cmd2, cmd3);
        }
        #endregion

        #region ISupplyPressureMeasurementReadable Members
        /// <summary>
        /// 获取供压
        /// </summary>
        public iResponse<Pressure> GetSupplyPressure()
        {
            // Supply pressure is channel 4 of the same MEASure:SCALar family and is parsed by the
            // same helper as the main pressure.
            string cmd = "MEASure:SCALar:PRESsure4?";
            return this.InnerGetPressure(cmd);
        }
        #endregion

        #region IVacuumPressureMeasurementReadable Members
        /// <summary>
        /// 获取真空度
        /// </summary>
        public iResponse<Pressure> GetVacuumPressure()
        {
            // Vacuum is read from channel 5. IsAtmosModuleOnline checks the online flag with the
            // same index 5.
            string cmd = "MEASure:SCALar:PRESsure5?";
            return this.InnerGetPressure(cmd);
        }
        #endregion

        #region IAtmosReadable Members
        /// <summary>
        /// 获取大气压
        /// </summary>
        public iResponse<Pressure> GetAtmos()
        {
            // Atmospheric pressure is channel 6. TotalVent subtracts this value from the main
            // reading when the pressure type is Absolute.
            string cmd = "MEASure:SCALar:PRESsure6?";
            return this.InnerGetPressure(cmd);
        }
        /// <summary>
        /// 获取基压标气大气（用于基压标气大气双传感器参考传感器）
        /// </summary>
        public iResponse<Pressure> GetAtmosSensor()
        {
            // Reads a different diagnostic query but parses the reply through the same
            // single-pressure helper.
            string cmd = "DIAGnostic:DBSensor?";
            return this.InnerGetPressure(cmd);
        }
        /// <summary>
        /// 查询大气模块在线状态
        /// </summary>
        public iResponse IsAtmosModuleOnline()
        {
            // This is the same query that IsPressureModuleOnline(5) would send. The two differ
            // only in how the result is wrapped.
            string cmd = "SENSe:ONLine5?";
            AnalyseReturnValueHandler<OnOFFLineState> analyzer = delegate(string[] values, out OnOFFLineState result)
            {
                result = OnOFFLineState.OffLine;
                if (values == null || values.Length != 1)
                    return false;
                // The integer is cast directly to OnOFFLineState, so the match below depends on
                // the enum's numeric values matching the device's codes.
                result = (OnOFFLineState)DataConverter.ICToInt(values[0]);
                // Only OnLine counts as a successful parse. An OffLine reply is therefore handed
                // to OnExecute as a failed parse, not as a valid OffLine result.
                return (result == OnOFFLineState.OnLine);
            };
            // Turns the typed response into a plain iResponse. A correct OnLine result means
            // success, any other correct result gives Fault3003, and a failed response passes its
            // own ErrorCode through. Content is carried over in every branch.
            iResponse<OnOFFLineState> response = this.OnExecute<OnOFFLineState>(analyzer, cmd);
            if (response.IsCorrect)
            {
                if (response.Result == OnOFFLineState.OnLine)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }

        #endregion

        #region IPressureUnitModifiable Members
        /// <summary>
        /// 获取压力单位
        /// </summary>
        public iResponse<Domain.Unit> GetPressureUnit()
        {
            string cmd = "UNIT:PRESsure?";
            AnalyseReturnValueHandler<Domain.Unit> analyzer = delegate(string[] values, out Domain.Unit result)
            {
                result = Domain.Unit.unknown;
                if (values == null || values.Length != 1)
                    return false;
                // The device reports the unit as an integer code. CodeUnitDictionary turns it into
                // a Domain.Unit, and a code missing from the table fails the parse with the result
                // left as unknown.
                int unitTag = DataConverter.ICToInt(values[0]);
                if (!UnitIDConverter.CodeUnitDictionary.ContainsKey(unitTag))
                    return false;
                result = UnitIDConverter.CodeUnitDictionary[unitTag];
                return true;
            };
            return OnExecute<Domain.Unit>(analyzer, cmd);
        }


        /// <summary>
        /// 设置压力单位
        /// </summary>
        public iResponse SetPressureUnit(Domain.Unit unit)
        {
            // UnitCodeDictionary is the inverse of the table used by GetPressureUnit. A unit with
            // a code n is sent as "UNIT:PRESsure n"; an unmapped unit returns Fault4000 before
            // anything is sent.
            int unitValue = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(unit))
                unitValue = UnitIDConverter.UnitCodeDictionary[unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmd = "UNIT:PRESsure " + unitValue.ToString();
            return this.OnExecuteCheckError(cmd);
        }
        #endregion

        #region IPressureZeroable Members
        /// <summary>
        /// 压力置零
        /// </summary>
        public iResponse PressureZero()
        {
            string cmd = "DIAGnostic:CALibration:ZERO:RUN";
            // Changes the shared Policy's RequestTimeOut before zeroing. The value is not put
            // back, so later commands that use this.Policy, such as the retry loops above, run
            // with it.
            base.Policy.RequestTimeOut = 2000;
            // InnerSetParameter receives "OK" together with the zero command.
            return InnerSetParameter("OK", cmd);
        }
        #endregion

        #region IPressureSetValueModifiable Members
        /// <summary>
        /// 获取目标压力
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()
        {
            string cmd = "SOURce:PRESsure?";
            return InnerGetPressure(cmd);
        }

        /// <summary>
        /// 设置目标压力
        /// </summary>
        /// <param name="p">压力带单位，已设需压力压力单位时，程序会自动将压力单位切换</param>
        public iResponse SetTargetPressure(Pressure p)
        {
            // The unit is taken from the Pressure itself. An unmapped unit aborts with Fault4000
            // before either command is sent, so the device unit is left unchanged.
            int unitValue = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitValue = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmdsetunit = "UNIT:PRESsure " + unitValue.ToString();
            // DoubleToICString formats the bare number. Its meaning depends on the unit command
            // sent before it.
            string cmdsetout = "SOURce:PRESsure " + DataConverter.DoubleToICString(p.Value);
            // The unit is sent first so the set point is interpreted in p's unit. The device's
            // pressure unit stays switched to p.Unit afterwards, which changes the unit of later
            // readings such as GetPressure.
            return OnExecuteCheckError(cmdsetunit, cmdsetout);
        }
        /// <summary>
        /// 设置目标压力,忽略外压模块上下限限制
        /// </summary>
        /// <param name="p">压力带单位，已设需压力压力单位时，程序会自动将压力单位切换</param>
        public iResponse SetTargetPressureIgnoreExternalPressureModulesLimit(Pressure p)
        {
            int unitValue = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitValue = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmdsetunit = "UNIT:PRESsure " + unitValue.ToString();
            // The only difference from SetTargetPressure is the command used to send the value:
            // DIAGnostic:CONTrol:PRESsure instead of SOURce:PRESsure. The unit handling and
            // ordering are the same.
            string cmdsetout = "DIAGnostic:CONTrol:PRESsure " + DataConverter.DoubleToICString(p.Value);
            return OnExecuteCheckError(cmdsetunit, cmdsetout);
        }

        public iResponse SetDPHLStatus(bool isOpen)
        {
            // The bool maps to the literal ON or OFF appended to the command, and success requires
            // the "OK" reply checked by InnerSetParameter.
            string state = isOpen ? "ON" : "OFF";
            string cmdsetout = "DIAGnostic:CONTROLLer:DPHL:STATus " + state;
            return InnerSetParameter("OK", cmdsetout);
        }
        #endregion

        #region IPressureControlRangeModifiable Members
        /// <summary>
        /// 获取压力控制范围
        /// </summary>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            string cmd_Lower = "SOURce:PRESsure:LIMit:LOWer?";
            string cmd_Upper = "SOURce:PRESsure:LIMit:UPPer?";
            // Uses the same two-query range helper as GetPressureRange, with the SOURce limit
            // queries instead of the SENSe range queries.
            return this.InnerGetPressureRange(cmd_Lower, cmd_Upper);
        }

        /// <summary>
        ///设置压力控制范围
        /// </summary>
        /// <param name="range">压力量程，已数字带单位，已设需单位时，程序会自动将单位切换</param>
        public iResponse SetPressureControlRange(PressureRange range)
        {
            // The range carries a single unit for both limits. It is checked before anything is
            // sent, exactly as in SetTargetPressure.
            int unitValue = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(range.Unit))
                unitValue = UnitIDConverter.UnitCodeDictionary[range.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmdsetunit = "UNIT:PRESsure " + unitValue.ToString();
            string cmdsetlower = "CALCulate:PRESsure:LIMit:LOWer " + DataConverter.DoubleToICString(range.LowerValue);
            string cmdsetupper = "CALCulate:PRESsure:LIMit:UPPer " + DataConverter.DoubleToICString(range.UpperValue);
            string cmdLimitState = "CALCulate:PRESsure:LIMit:STATe 1";
            // Sent in this order: unit first so both limits are read in range.Unit, then lower,
            // upper, and finally the command that enables the limit with 1. Dropping or reordering
            // the unit command would apply the numbers in whatever unit the device held before.
            return OnExecuteCheckError(cmdsetunit, cmdsetlower, cmdsetupper, cmdLimitState);
        }
        #endregion

        #region IPressureStableStateReadable Members
        /// <summary>
        /// 获取压力稳定状态
        /// </summary>
        public iResponse<Selbera.Comm.Data.Common.PressureStableState> GetPressureStableState()
        {
            // This is a diagnostic stability query, separate from the OUTPut:PRESsure:STABle?
            // query batched in GetPressureControllerData_PressureData.
            string cmd = "DIAGnostic:OUTPut:STABle?";
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureStableState> analyzer = delegate(string[] values, out Selbera.Comm.Data.Common.PressureStableState result)
            {
                result = Selbera.Comm.Data.Common.PressureStableState.UnStable;
                if (values == null || values.Length != 1)
                    return false;
                // The integer is cast to PressureStableState, which relies on the enum's values
                // matching the device codes 0 and 1.
                result = (Selbera.Comm.Data.Common.PressureStableState)DataConverter.ICToInt(values[0]);
                // Only 0 and 1 are accepted. Any other integer fails the parse even though the
                // result was already assigned by the cast.
                return (DataConverter.ICToInt(values[0]) == 1 || DataConverter.ICToInt(values[0]) == 0);
            };
            return OnExecute<Selbera.Comm.Data.Common.PressureStableState>(analyzer, cmd);
        }

        // Follows the same wrapping as IsAtmosModuleOnline: a correct Stable result means success,
        // a correct unstable result gives Fault3003, and a query failure passes its error code
        // through.
        public iResponse IsPressureStable()
        {
            var data = this.GetPressureStableState();
            if (data.IsCorrect)
            {
                if (data.Result == Selbera.Comm.Data.Common.PressureStableState.Stable)
                    return new iResponse(data.Content);
                else
                    return new iResponse(data.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(data.Content, data.ErrorCode);
            }
        }
        #endregion

        #region IPressureControlModeModifiable Members
        /// <summary>
        /// 获取压力控制模式
        /// </summary>
        public iResponse<Selbera.Comm.Data.Common.PressureControlMode> GetPressureControlMode()
        {
            string cmd = "OUTPut:PRESsure:MODE?";
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureControlMode> analyzer = delegate(string[] values, out Selbera.Comm.Data.Common.PressureControlMode result)
            {
                // Measure is only the value left when the reply has the wrong field count. Any
                // integer reply is cast without a range check and accepted.
                result = Selbera.Comm.Data.Common.PressureControlMode.Measure;
                if (values == null || values.Length != 1)
                    return false;
                result = (Selbera.Comm.Data.Common.PressureControlMode)DataConverter.ICToInt(values[0]);
                return true;
            };
            return OnExecute<Selbera.Comm.Data.Common.PressureControlMode>(analyzer, cmd);
        }

        /// <summary>
        /// 设置压力控制模式
        /// </summary>
        public iResponse SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode mode)
        {
            // Only Measure, Control and Vent have keywords. Any other enum value returns Fault4000
            // without sending anything.
            string modeValue = string.Empty;
            if (mode == Selbera.Comm.Data.Common.PressureControlMode.Measure)
                modeValue = "MEASure";
            else if (mode == Selbera.Comm.Data.Common.PressureControlMode.Control)
                modeValue = "CONTrol";
            else if (mode == Selbera.Comm.Data.Common.PressureControlMode.Vent)
                modeValue = "VENT";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmd = "OUTPut:PRESsure:MODE " + modeValue;
            return this.OnExecuteCheckError(cmd);
        }

        public iResponse ChangeToPressureControl()
        {
            // This shortcut and the one below fix the mode argument so callers need no enum value.
            return this.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Control);
        }

        public iResponse ChangeToPressureMeasure()
        {
            return this.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Measure);
        }
        #endregion

        #region IPressureTypeModifiable Members
        /// <summary>
        /// 获取压力类型
        /// </summary>
        public iResponse<Selbera.Comm.Data.Common.PressureType> GetPressureType()
        {
            // This is the same query issued third by GetPressureRangeDetailedInfo, and its reply
            // is cast the same way, without validation.
            string cmd = "SENSe:PRESsure:MODE?";
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureType> analyzer = delegate(string[] values, out Selbera.Comm.Data.Common.PressureType result)
            {
                // Gauge is only the fallback when the reply has the wrong field count.
                result = Selbera.Comm.Data.Common.PressureType.Gauge;
                if (values == null || values.Length != 1)
                    return false;
                result = (Selbera.Comm.Data.Common.PressureType)DataConverter.ICToInt(values[0]);
                return true;
            };
            return OnExecute<Selbera.Comm.Data.Common.PressureType>(analyzer, cmd);
        }

        /// <summary>
        /// 设置压力类型
        /// </summary>
        public iResponse SetPressureType(Selbera.Comm.Data.Common.PressureType type)
        {
            // Only Absolute and Gauge map to keywords. Any other value gives Fault4000 with an
            // empty result list.
            string typeValue = string.Empty;
            if (type == Selbera.Comm.Data.Common.PressureType.Absolute)
                typeValue = "ABSOLUTE";
            else if (type == Selbera.Comm.Data.Common.PressureType.Gauge)
                typeValue = "GAUGE";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cmd = "SENSe:PRESsure:MODE " + typeValue;
            return this.OnExecuteCheckError(cmd);
        }
        #endregion        

        #region ITemperatureMeasureValueReadable 接口实现
        /// <summary>
        /// 获取温度
        /// </summary>
        public iResponse<Temperature> GetTemperature()
        {
            string cmd = "MEASure:SCALar:TEMPerature?";
            // The parse fails when the converter returns null, so a reply that does not convert is
            // never reported as a valid temperature.
            AnalyseReturnValueHandler<Temperature> analyzer = delegate(string[] values, out Temperature result)
            {
                result = new Temperature();
                if (values == null || values.Length != 1)
                    return false;
                result = DataConverter.ICToDoubleByTOP<Temperature>(values[0]);
                return (result != null);
            };
            return this.OnExecute<Temperature>(analyzer, cmd);
        }
        #endregion

        #region IExternalPressureModuleSupportable 接口实现
        /// <summary>
        /// 获取外压在线状态
        /// </summary>
        public iResponse<OnOFFLineState> GetModuleConnectState_EPM()
        {
            string cmd = "DIAGnostic:PRESsure:EXTernal:STATus?";
            // Unlike IsPressureModuleOnline, this parser accepts both OnLine and OffLine as valid.
            // An OffLine reply is therefore a correct response, which IsEPMOnLine then turns into
            // Fault3003.
            AnalyseReturnValueHandler<OnOFFLineState> analyzer = delegate(string[] values, out OnOFFLineState result)
            {
                result = OnOFFLineState.OffLine;
                if (values == null || values.Length != 1)
                    return false;
                result = (OnOFFLineState)DataConverter.ICToInt(values[0]);
                return (result == OnOFFLineState.OnLine || result == OnOFFLineState.OffLine);
            };
            return this.OnExecute<OnOFFLineState>(analyzer, cmd);
        }

        // A correct OnLine result means success, a correct OffLine result gives Fault3003, and a
        // failed query keeps its own error code. Content is kept in every branch.
        public iResponse IsEPMOnLine()
        {
            var data = this.GetModuleConnectState_EPM();
            if (data.IsCorrect)
            {
                if (data.Result == OnOFFLineState.OnLine)
                    return new iResponse(data.Content);
                else
                    return new iResponse(data.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(data.Content, data.ErrorCode);
            }
        }

        // The argument is inserted into the query, so whichmode = 5 sends "SENSe:ONLine5?". Only
        // OnLine counts as a successful parse.
        public iResponse<Selbera.Comm.Data.Common.OnOFFLineState> IsPressureModuleOnline(int whichmode)
        {
            string cmd = string.Format("SENSe:ONLine{0}?", whichmode);
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.OnOFFLineState> analyzer = delegate(string[] values, out Selbera.Comm.Data.Common.OnOFFLineState result)
            {
                result = OnOFFLineState.OffLine;
                if (values == null || values.Length != 1)
                    return false;
                result = (OnOFFLineState)DataConverter.ICToInt(values[0]);
                return (result == OnOFFLineState.OnLine);
            };
            return OnExecute<OnOFFLineState>(analyzer, cmd);
        }

        public iResponse<String> PressureModuleOnline(int address)
        {
            // The address is prepended to the command text, so address 2 sends "2:R:OVER". The
            // reply must be a single field and is returned as raw text without further parsing.
            string cmd = string.Format("{0}:R:OVER", address);
            AnalyseReturnValueHandler<String> analyzer = delegate(string[] values, out String result)
            {
                result = string.Empty;
                if (values == null || values.Length != 1)
                    return false;
                result = values[0];
                return true;
            };
            return OnExecute<String>(analyzer, cmd);
        }

        #region IExternalPressureModuleSupportable Members
        /// <summary>
        /// 获取外压压力值
        /// </summary>
        /// <returns>命令单列表</returns>
        public iResponse<Pressure> GetPressure_EPM()
        {
            // Reads channel 3. This is the only _EPM member in this group that sends its own
            // command.
            string cmd = "MEASure:SCALar:PRESsure3?";
            return this.InnerGetPressure(cmd);
        }

        /// <summary>
        /// 获取压力单位
        /// </summary>
        public iResponse<Domain.Unit> GetPressureUnit_EPM()
        {
            // This and the other _EPM members below call the main-channel methods directly. They
            // share one device unit, range and zero command, so changing the unit here also
            // changes the main channel's unit.
            return this.GetPressureUnit();
        }


        /// <summary>
        /// 设置压力单位
        /// </summary>
        public iResponse SetPressureUnit_EPM(Domain.Unit unit)
        {
            return this.SetPressureUnit(unit);
        }

        /// <summary>
        /// 获取压力量程
        /// </summary>
        /// <returns>命令单列表</returns>
        public iResponse<PressureRange> GetPressureRange_EPM()
        {
            return this.GetPressureRange();
        }
        /// <summary>
        /// 获取压力量程详细信息
        /// </summary>
        public iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> GetPressureRangeDetailedInfo_EPM()
        {
            return this.GetPressureRangeDetailedInfo();
        }

        /// <summary>
        /// 压力置零
        /// </summary>
        public iResponse PressureZero_EPM()
        {
            // Like PressureZero itself, this changes the shared Policy request timeout before
            // sending.
            return PressureZero();
        }
        #endregion
        #endregion

        #region IVentable 接口实现
        public iResponse<Selbera.Comm.Data.Common.OpenCloseState> GetCorrectionState()
        {
            string cmd = "SOURce:CORRection:STATe?";
            // InnerGetOpenCloseState sends the query and parses the reply as an OpenCloseState.
            return InnerGetOpenCloseState(cmd);
        }
        public iResponse SetCorrectionState(Selbera.Comm.Data.Common.OpenCloseState state)
        {
            // Open maps to ON and Close to OFF. Any other OpenCloseState value returns Fault4000
            // without sending anything.
            string stateValue = string.Empty;
            if (state == OpenCloseState.Open)
                stateValue = "ON";
            else if (state == OpenCloseState.Close)
                stateValue = "OFF";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmd = "SOURce:CORRection:STATe " + stateValue;
            return this.OnExecuteCheckError(cmd);
        }
        public iResponse SetCorrectionStateOpen()
        {
            return this.SetCorrectionState(OpenCloseState.Open);
        }
        public iResponse SetCorrectionStateClose()
        {
            return this.SetCorrectionState(OpenCloseState.Close);
        }
        public iResponse SetSystemBeeperState(OpenCloseState state)
        {
            // Uses the same Open/Close to ON/OFF mapping as SetCorrectionState, with the beeper
            // command.
            string stateValue = string.Empty;
            if (state == OpenCloseState.Open)
                stateValue = "ON";
            else if (state == OpenCloseState.Close)
                stateValue = "OFF";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmd = "SYSTem:BEEPer:STATe " + stateValue;
            return this.OnExecuteCheckError(cmd);
        }
        public iResponse SetSystemBeeperStateOpen()
        {
            return this.SetSystemBeeperState(OpenCloseState.Open);
        }
        public iResponse SetSystemBeeperStateClose()
        {
            return this.SetSystemBeeperState(OpenCloseState.Close);
        }
        #endregion

        #region IVentPressureModifiable Members
        /// <summary>
        /// 获取放空压力
        /// </summary>
        public iResponse<Pressure> GetVentPressure()
        {
            // Reads the vent limit through the same single-pressure helper as the measurement
            // queries.
            string cmd = "CALCulate:PRESsure:LIMit:VENT?";
            return this.InnerGetPressure(cmd);
        }

        /// <summary>
        /// 设置放空压力
        /// </summary>
        public iResponse SetVentPressure(Pressure p)
        {
            int unitValue = -1;
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitValue = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            // As with the other setters, the device unit is switched to p.Unit before the value
            // and stays switched afterwards.
            string cmdsetunit = "UNIT:PRESsure " + unitValue.ToString();
            string cmdsetout = "CALCulate:PRESsure:LIMit:VENT " + DataConverter.DoubleToICString(p.Value);
            return OnExecuteCheckError(cmdsetunit, cmdsetout);
        }
        #endregion

        #region IVentable Members
        /// <summary>
        /// 执行放空
        /// </summary>
        public iResponse Vent()
        {
            // Success requires the "OK" reply checked by InnerSetParameter. The command only
            // starts venting; TotalVent does the waiting.
            string cmd = "DIAGnostic:VENT";
            return InnerSetParameter("OK", cmd);
        }
        /// <summary>
        /// 完整的放空操作
        /// </summary>
        /// <param name="maxWaitingTime">
        /// 最长等待时间，超过时间（从发送完放空命令开始计时），若压力仍未降到足够低，则退出
        /// </param>
        public iResponse TotalVent(TimeSpan maxWaitingTime)
        {
            // TotalVent collects the results of every command it sends, including each poll, into
            // this list, so the returned response shows the whole sequence.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            //1，执行放空命令
            iResponse result2 = this.Vent();
            resultList.AddRange(result2.Content);
            if (!result2.IsCorrect)
            {
                errorCode = result2.ErrorCode;
                return new iResponse(resultList, errorCode);
            }
            //2，检查并等待压力无限接近0
            DateTime dtStartTime = DateTime.Now;
            // The polling loop has no delay between passes. Each pass reads the main pressure and
            // the pressure type, and in Absolute mode the atmosphere as well. The timeout is
            // checked only at the top of a pass, so the total can exceed maxWaitingTime by one
            // pass.
            while (true)
            {
                //2.1，如果超出最长等待时间，程序退出
                if (DateTime.Now - dtStartTime > maxWaitingTime)
                {
                    // Running out of time gives Fault3004. A failed read inside a pass ends the
                    // method immediately with that read's own error code instead.
                    errorCode = iErrorCode.Fault3004;
                    return new iResponse(resultList, errorCode);
                }
                //2.2，得到压力值
                iResponse<Pressure> result3 = this.GetPressure();//主压力测量值结果
                resultList.AddRange(result3.Content);
                if (!result3.IsCorrect)
                {
                    errorCode = result3.ErrorCode;
                    return new iResponse(resultList, errorCode);
                }
                //2.3，压力模式为绝压时，应满足平台检测到的接近0绝压值减去大气压绝压值的差值小于设定值，方可认为放空完成
                iResponse<PressureType> result5 = GetPressureType();
                resultList.AddRange(result5.Content);
                if (!result5.IsCorrect)
                {
                    errorCode = result5.ErrorCode;
                    return new iResponse(resultList, errorCode);
                }
                else
                {
                    if (result5.Result == PressureType.Absolute)
                    {
                        //2.3.3，比较主压力测量值（绝压）和大气压值
                        iResponse<Pressure> result6 = this.GetAtmos();//大气压结果
                        // Both readings are taken in the device's current unit and subtracted with
                        // Pressure's minus operator. For example, a main reading of 101.0 with an
                        // atmosphere of 100.4 gives 0.6, which is below 1.0 and ends the wait.
                        resultList.AddRange(result6.Content);
                        if (!result6.IsCorrect)
                        {
                            errorCode = result6.ErrorCode;
                            return new iResponse(resultList, errorCode);
                        }
                        //如果  主压力测量值（绝压）- 大气压值 <1
                        //认为此次数据满足要求
                        if (Math.Abs((result3.Result - result6.Result).Value) < 1.0)
                            break;
                    }
                    else
                    {
                        //2.3.4，模式为表压
                        //如果 主压力测量值<1
                        //认为此次数据满足要求
                        if (Math.Abs(result3.Result.Value) < 1.0)
                            break;
                    }
                }
            }
            // Success carries every result collected: the vent command plus each poll.
            return new iResponse(resultList);
        }
        #endregion

        #region IMeasureItemChangable_mA Members
        /// <summary>
        /// 转化到mA测量
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToMeasure_mA()
        {
            // SetMeasureItem selects the multimeter function. This method and the three below
            // differ only in the MeasureItem they pass.
            return this.SetMeasureItem(MeasureItem.mA);
        }
        #endregion
        #region IMeasureItemChangable_V Members
        /// <summary>
        /// 转化到V测量
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToMeasure_V()
        {
            return this.SetMeasureItem(MeasureItem.V);
        }
        #endregion
        #region IMeasureItemChangable_mV Members
        /// <summary>
        /// 转化到mV测量
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToMeasure_mV()
        {
            return this.SetMeasureItem(MeasureItem.mV);
        }
        #endregion
        #region IMeasureItemChangable_Switch Members
        /// <summary>
        /// 转化到开关测量
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToMeasure_Switch()
        {
            return this.SetMeasureItem(MeasureItem.Switch);
        }
        #endregion
        #region IMeasureValueReadable Members
        /// <summary>
        /// 获取当前测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            string cmd = "DIAGnostic:MULTimeter:MEASureEx?";
            // The analyzer gets the whole reply as a single field and passes it to
            // ICToValueAndUnit. It reports success as soon as the length check passes.
            AnalyseReturnValueHandler<ValueAndUnit> analyzer = delegate(string[] values, out ValueAndUnit vau)
            {
                vau = new ValueAndUnit();
                if (values == null || values.Length != 1)
                    return false;
                vau = DataConverter.ICToValueAndUnit(values[0]);
                return true;
            };
            // This mirrors the retry loop in GetPressureControllerData_AllData: the lock is held
            // for all attempts, there are RetryCount + 1 attempts, and the sleep comes between
            // failures.
            lock (this.ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errorcode = new iErrorCode();
                int i = 0;
                while (true)
                {
                    iResult tempresult = base.Execute(this.Policy, cmd);
                    resultList.Add(tempresult);
                    string strValue = string.Empty;
                    //成功解析，整条返回值作为一个测量值
                    if (base.AnalyseResult(out strValue, out errorcode, tempresult))
                    {
                        ValueAndUnit data;
                        // The reply is wrapped in a one-element array instead of being split on
                        // Splitter. This keeps a value-and-unit text whole even if it contains the
                        // separator.
                        if (analyzer(new string[] { strValue }, out data))
                            return new iResponse<ValueAndUnit>(resultList, data);
                        else
                            errorcode = iErrorCode.Fault3001;
                    }
                    i++;
                    //未达到循环上限，延时后再次循环
                    if (i <= this.RetryCount)
                        Thread.Sleep(this.RetryTimeSpan);
                    //已达到循环上限，结束尝试
                    else
                        break;
                }
                // On exhaustion the last attempt's error code is returned without a default
                // ValueAndUnit, unlike the failure path of the all-data read.
                return new iResponse<ValueAndUnit>(resultList, errorcode);
            }
        }
        #endregion
        #region IMeasureValueReadable_mA Members
        /// <summary>
        /// 获取当前mA测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Current> GetMeasureValue_mA()
        {
            string cmd = "READ:CURRent:DC?";
            AnalyseReturnValueHandler<Current> analyzer = delegate(string[] values, out Current c)
            {
                // c starts as null. The parse succeeds only if the converter returns a non-null
                // Current, so a failed conversion never reaches the caller as success.
                c = null;
                if (values == null || values.Length != 1)
                    return false;
                c = DataConverter.ICToDoubleByTOP<Current>(values[0]);
                return (c != null);
            };
            return this.OnExecute<Current>(analyzer, cmd);
        }
        #endregion
        #region IMeasureValueReadable_V Members
        /// <summary>
        /// 获取当前V测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetMeasureValue_V()
        {
            // Reads DC voltage. A null conversion fails the parse, as in the mA reader.
            string cmd = "READ:VOLTage:DC?";
            AnalyseReturnValueHandler<Voltage> analyzer = delegate(string[] values, out Voltage v)
            {
                v = null;
                if (values == null || values.Length != 1)
                    return false;
                v = DataConverter.ICToDoubleByTOP<Voltage>(values[0]);
                return (v != null);
            };
            return this.OnExecute<Voltage>(analyzer, cmd);
        }
        #endregion
        #region IMeasureValueReadable_mV Members
        /// <summary>
        /// 获取当前mV测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            // Sends the same DC voltage query as GetMeasureValue_V and parses it the same way, so
            // both methods return identical results for the same reply.
            string cmd = "READ:VOLTage:DC?";
            AnalyseReturnValueHandler<Voltage> analyzer = delegate(string[] values, out Voltage v)
            {
                v = null;
                if (values == null || values.Length != 1)
                    return false;
                v = DataConverter.ICToDoubleByTOP<Voltage>(values[0]);
                return (v != null);
            };
            return this.OnExecute<Voltage>(analyzer, cmd);
        }
        #endregion
        #region IMeasureValueReadable_Switch Members
        /// <summary>
        /// 获取当前开关测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // The switch state is read through the same open/close helper as GetCorrectionState.
            string cmd = "READ:SWITch:CONNect?";
            return this.InnerGetOpenCloseState(cmd);
        }
        #endregion
    }
    #endregion
}
