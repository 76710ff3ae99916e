/*
 * Turns a calibration task into a device-side instrument record, a subclass of DIInstrument, for
 * the device side of the program. ConvertToDIInstrument switches on the task's UUT type ID and
 * hands the task to one Create…Task builder per instrument kind. Each builder creates the concrete
 * instrument, sets its Category and calls a family helper (pressure, temperature, loop or flow).
 * The helper fills identity, ranges, transfer function, search key and a single span-error
 * segment; the builder then adds kind-specific fields and test settings taken from the
 * deserialized calibration profile. FolderID on the singleton is read by every family helper as
 * the group ID, so it has to be set before converting.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Comm.Common;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;
using Cal2.MetrologyBase;
using CJCType = Selbera.Comm.Devices.DPC2.CJCType;

namespace Cal2.Device.P15
{
    /// <summary>
    /// Process-wide singleton. The only constructor is private, so the one instance comes from
    /// Instance. Its single piece of mutable state is FolderID, which every caller of the singleton
    /// shares. A value set by one caller therefore applies to every later conversion until it is
    /// changed again.
    /// </summary>
    public class ImportTaskHelper
    {
        /// <summary>
        /// Static monitor object that guards the lazy creation of _Instance. Because it is static,
        /// every caller of Instance locks on the same object.
        /// </summary>
        private static object _Lock = new object();
        /// <summary>
        /// Created on the first read of Instance and then kept for the life of the process. The
        /// only assignment is the null-guarded one inside the getter, so it is never replaced once
        /// set.
        /// </summary>
        private static ImportTaskHelper _Instance;

        public static ImportTaskHelper Instance
        {
            get
            {
                // The null check and the creation both run inside the lock. Two threads that hit
                // the first access together therefore still end up with one shared object, not
                // two.
                lock (_Lock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new ImportTaskHelper();
                    }
                }
                // Read after the lock is released. _Instance is only written once, while the lock
                // is held, so every caller gets that same object.
                return _Instance;
            }
        }

        /// <summary>
        /// Text form of a GUID that each family helper parses with new Guid(...) into the
        /// instrument's GroupID. Null or empty gives Guid.Empty. A string that is not a GUID makes
        /// the Guid constructor throw inside the helper's try, and the helper then logs the error
        /// and returns null.
        /// </summary>
        public string FolderID { get; set; }

        /// <summary>
        /// Private, so outside code can only reach the class through Instance.
        /// </summary>
        private ImportTaskHelper()
        {
        }

        #region 根据校准任务实例化DI
        /// <summary>
        /// 根据校准任务实例化DI
        /// </summary>
        /// <param name="calTask">校准任务</param>
        /// <returns>DI</returns>
        public DIInstrument ConvertToDIInstrument(CalibratorTaskInfo calTask)
        {
            // Stays null for any UUT type ID that the switch does not list, so callers get null
            // for unsupported instrument kinds and must check for it.
            DIInstrument DI = null;
            switch (calTask.UUTType.UUTTypeID)
            {
                // The two dial-gauge IDs fall through to the same builder, so both produce a
                // DIPressureDialGauge with the PressureDialGauge category.
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://预压表
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE://真空表
                    // Builders hand their result back through an out parameter, which each one
                    // assigns before its try block. If a step after the family helper throws, the
                    // caller still receives the partly filled object. If the helper itself failed,
                    // it returned null, the builder's next member access throws, and the out value
                    // ends up null.
                    CreateDIPressureDialGaugeTask(calTask, out DI);
                    break;
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE://预压数字压力表
                    CreateDIPressureDigitalGaugeTask(calTask, out DI);
                    break;

                case UUTTypeConstant.P_TRANSMITTER://压力变送器
                    CreateDIPressureTransmitterTask(calTask, out DI);
                    break;
                case UUTTypeConstant.P_SWITCHES://压力开关
                    CreateDIPressureSwitchTask(calTask, out DI);
                    break;
                case UUTTypeConstant.P_IPCONVERTERS: //I-P转换器
                    CreateDIIPConverterTask(calTask, out DI);
                    break;
                // The pressure-sensor ID goes to the transducer builder, which creates a
                // DIPressureSensor with the PressureSensor category.
                case UUTTypeConstant.P_SENSOR://压力传感器
                    CreateDIPressureTransducerTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_DIGITAL_INDICATOR://温度显示仪
                    CreateDITemperatureIndicatorTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_TRANSMITTER://温度变送器
                    CreateDITemperatureTransmitterTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_TEMPERATURE_SWITCH://温度开关
                    CreateDITemperatureSwitchTask(calTask, out DI);
                    break;
                // The three T_ IDs go to the "with sensor" builders. These read a
                // TemperatureDUTCalibrationProfile whose points sit inside typed test items
                // instead of a flat point list.
                case UUTTypeConstant.T_TRANSMITTER://温度变送器(带温度传感器)
                    CreateDITemperatureTransmitterWithSensorTask(calTask, out DI);
                    break;
                case UUTTypeConstant.T_SWITCHES://温度开关(带温度传感器)
                    CreateDITemperatureSwitchWithSensorTask(calTask, out DI);
                    break;
                case UUTTypeConstant.T_INDICATOR://温度显示仪(带温度传感器)
                    CreateDITemperatureIndicatorWithSensorTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_LOOP_INDICATOR: //回路显示仪
                    CreateDILoopDisplayerTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_LOOP_TRANSMITTER: //回路变送器
                    CreateDILoopTransmitterTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR: //信号隔离器
                    CreateDISignalIsolatorTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_LOOP_LIMITSWITCH: //限位开关
                    CreateDILimitSwitchTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_FLOW_DELTAPRESS://差压流量计
                    CreateDIDPFlowmeterTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_FLOW_INSTANTANEOUS://即时流量计
                    CreateDIInstantaneousFlowmeterTask(calTask, out DI);
                    break;
                // PRO_FLOW_TACHO is routed to CreateDIVortexFlowmeterTask, which builds a
                // DITurbineFlowmeter with the TurbineFlowmeter category.
                case UUTTypeConstant.PRO_FLOW_TACHO://涡轮流量计
                    CreateDIVortexFlowmeterTask(calTask, out DI);
                    break;
                case UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER://流量积算仪
                    CreateDIFlowIntegratorTask(calTask, out DI);
                    break;
            }
            // Returns whatever the builder left in the out parameter: a complete instrument, a
            // partly filled one, or null.
            return DI;
        }
        #endregion

        #region Create DI

        #region Pressure

        /// <summary>
        /// 根据校准任务创建表压 真空表
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private DIInstrument CreateDIPressureInstrumentTask(CalibratorTaskInfo calTask, DIInstrument instrument)
        {
            // Shared filler for every pressure kind. The caller must set Category first, because
            // the range branches below test it. Any exception is logged and turned into a null
            // return, so callers see null instead of an exception.
            try
            {
                // A new GUID is made on every call, so converting the same task twice yields two
                // separate instruments with different IDs.
                instrument.ID = Guid.NewGuid();
                instrument.CreateTime = DateTime.Now;
                instrument.CreationFlag = CreationFlag.Computer;
                // With no FolderID the instrument is grouped under Guid.Empty; otherwise the
                // string must parse as a GUID or the whole helper fails.
                instrument.GroupID = string.IsNullOrEmpty(this.FolderID) ? Guid.Empty : new Guid(this.FolderID);
                // Optional text fields are coalesced to empty strings so later consumers and the
                // search key never see null for them. Name is copied as it is.
                instrument.Location = calTask.UUT.InstallLocation ?? "";
                instrument.Model = calTask.UUT.Model ?? "";
                instrument.Name = calTask.UUT.Name;
                instrument.Note = calTask.UUT.Remark ?? "";
                instrument.Manufacturer = calTask.UUT.ManufacturerName ?? string.Empty;
                // Owner is set only when a customer is attached. Without one it keeps the
                // instrument type's default, and the search key copies that value.
                if (calTask.UUT.Customer != null)
                {
                    instrument.Owner = calTask.UUT.Customer.Name ?? "";
                }
                // A freshly imported instrument has no stored results yet, so the count starts at
                // zero.
                instrument.ResultCount = 0;
                // Without a factory number, the serial falls back to the current local time
                // formatted as yyyyMMddhhmmss. That is a four-digit year, month, day, then the
                // hour in 12-hour form (hh), minutes and seconds.
                instrument.SN = calTask.UUT.FactoryNo ?? DateTime.Now.ToString("yyyyMMddhhmmss");
                // UpdateTime copies CreateTime, so both timestamps are identical on a newly
                // imported record.
                instrument.UpdateTime = instrument.CreateTime;

                // Transmitters take pressure in and give an electrical signal out. The input is a
                // pressure range typed by the sensor type, the output is a plain range, and the
                // transfer function comes from the task.
                if (instrument.Category == InstrumentCategory.PressureTransmitter)
                {
                    instrument.InputRange = GetDIPressureRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.PressureSensorType,
                                                                    calTask.UUT.InputSignalUnit);
                    instrument.OutputRange = GetDITRange(calTask.UUT.OutputSignalLRV,
                                                                    calTask.UUT.OutputSignalURV,
                                                                    calTask.UUT.OutputSignalUnit);
                    instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
                }
                else if (instrument.Category == InstrumentCategory.IPConverter)
                {
                    // I-P converters are the mirror case: a plain electrical input range and a
                    // pressure output range. PressureSensorType and the output unit therefore
                    // apply to the output side here.
                    instrument.InputRange = GetDITRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.InputSignalUnit);
                    instrument.OutputRange = GetDIPressureRange(calTask.UUT.OutputSignalLRV,
                                                                    calTask.UUT.OutputSignalURV,
                                                                    calTask.UUT.PressureSensorType,
                                                                    calTask.UUT.OutputSignalUnit);
                    instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
                }
                else if (instrument.Category == InstrumentCategory.PressureSensor)
                {
                    // iscco is true only when the product's company setting equals
                    // CompanyName.CCC. It decides whether the sensor's output range and transfer
                    // function come from the task or from the fixed defaults below.
                    var iscco = Cal2.Wpf.ModuleBase.ACalProductInfo.Company == Cal2.Wpf.ModuleBase.CompanyName.CCC;
                    instrument.InputRange = GetDIPressureRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.PressureSensorType,
                                                                    calTask.UUT.InputSignalUnit);

                    // In this branch the sensor behaves like a transmitter: the task's output
                    // bounds, output unit and transfer function are used as given.
                    if (iscco)
                    {
                        instrument.OutputRange = GetDITRange(calTask.UUT.OutputSignalLRV,
                                                                        calTask.UUT.OutputSignalURV,
                                                                        calTask.UUT.OutputSignalUnit);
                        instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
                    }
                    else
                    {
                        // Otherwise the output range depends on the unit alone and the task's
                        // output bounds are ignored: mA gives 4 to 20, mV 0 to 100, V 1 to 5, and
                        // any other unit 0 to 0. For example, the unit "ma" upper-cases to "MA",
                        // so the range is 4 to 20 and keeps the original "ma" string for parsing.
                        // A null OutputSignalUnit throws here, and the helper returns null.
                        switch (calTask.UUT.OutputSignalUnit.ToUpper())
                        {
                            case "MA":
                                instrument.OutputRange = GetDITRange(4, 20, calTask.UUT.OutputSignalUnit);
                                break;

                            case "MV":
                                instrument.OutputRange = GetDITRange(0, 100, calTask.UUT.OutputSignalUnit);
                                break;

                            case "V":
                                instrument.OutputRange = GetDITRange(1, 5, calTask.UUT.OutputSignalUnit);
                                break;

                            default:
                                instrument.OutputRange = GetDITRange(0, 0, calTask.UUT.OutputSignalUnit);
                                break;
                        }
                        // With these fixed ranges the transfer function is always linear, whatever
                        // the task specifies.
                        instrument.XferFunction = GetDIXferFunction(TransferFunction.Linear);
                    }
                }
                else
                {
                    // Dial gauges, digital gauges and pressure switches use one range object for
                    // both input and output. Changing the range through either property changes it
                    // for both.
                    instrument.InputRange = instrument.OutputRange = GetDIPressureRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.PressureSensorType,
                                                                    calTask.UUT.InputSignalUnit);
                    instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
                }

                // GetDIXferFunction only ever returns a DIStandardXferFunction, so this branch
                // runs every time. It points the function at the instrument's own range objects,
                // so the function and the instrument share them.
                if (instrument.XferFunction is DIStandardXferFunction)
                {
                    (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                    (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
                }

                // The fuzzy search key copies the fields already coalesced above, so it has to be
                // filled after them. Reordering these steps would copy unset values into the key.
                instrument.SearchKey = new DITaskFuzzySearchKey();
                instrument.SearchKey.Location = instrument.Location;
                instrument.SearchKey.Name = instrument.Name;
                instrument.SearchKey.Note = instrument.Note;
                instrument.SearchKey.Owner = instrument.Owner;
                instrument.SearchKey.SN = instrument.SN;

                // Error model: Type B evaluation, divided as equal squares, with exactly one
                // segment. The array has length one, and index 0 is filled below.
                instrument.TError = new DITError();
                instrument.TError.CalType = ErrorCalType.TypeB;
                instrument.TError.DivideType = ErrorDivideType.EqualSquares;
                instrument.TError.Errors = new DISegmentError[1];

                // Decimal places for the segment bounds come from the UUT resolution through
                // DecimalDigitsRound.GetDataDigits when a resolution is present, and are 3
                // otherwise.
                int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;

                var segementError = new DISegmentError();
                segementError.ErrorType = ErrorType.Relative;
                segementError.SegmentInfo = new DISegmentInfo();
                segementError.SegmentInfo.LowerDecimals = digits;
                segementError.SegmentInfo.UpperDecimals = digits;
                // The segment covers the full input range and takes its unit, so InputRange must
                // be set first. For an I-P converter this is the electrical side, not the pressure
                // side.
                segementError.SegmentInfo.Lower = instrument.InputRange.LRV;
                segementError.SegmentInfo.Upper = instrument.InputRange.URV;
                segementError.SegmentInfo.Unit = instrument.InputRange.Unit;
                // The segment uses a span tolerance: Accuracy is the task's ToleranceSpan as a
                // double. AccuracyDecimals is two more than the digits of that value; if
                // GetDataDigits reports 1 for the tolerance, AccuracyDecimals becomes 3. Several
                // builders overwrite this value afterwards.
                segementError.Tolerace = new DISpanErrorTolerance();
                (segementError.Tolerace as DISpanErrorTolerance).Accuracy = (double)calTask.UUT.ToleranceSpan.Value;
                (segementError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = 2 + DecimalDigitsRound.GetDataDigits((double)calTask.UUT.ToleranceSpan.Value);
                // Tolerances are in percent. The parsed "%" unit goes through GetDIUnit. Unless it
                // belongs to one of the six families that GetDIUnitType tests, it becomes a
                // custom-type DIUnit with ID 2000.
                var unittype = Selbera.Domain.Unit.Parse("%");
                segementError.Tolerace.ToleranceUnit = GetDIUnit(unittype);

                instrument.TError.Errors[0] = segementError;

                // The instrument's pressure type defaults to gauge and only changes for the codes
                // A (absolute) and D (differential). Any other code keeps gauge.
                // PressureSensorType must be non-null here, or the helper fails and returns null.
                DIPressureType ptype = DIPressureType.Gauge;
                switch (calTask.UUT.PressureSensorType.Value)
                {
                    case "G":
                        ptype = DIPressureType.Gauge;
                        break;

                    case "A":
                        ptype = DIPressureType.Absolute;
                        break;

                    case "D":
                        ptype = DIPressureType.Differential;
                        break;
                }
                (instrument as DIPressureInstrument).PType = ptype;

                return instrument;
            }
            catch (Exception ex)
            {
                // Logs the error and returns null. The calling builder then throws on its next
                // member access, so its out value ends up null.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// 根据校准任务创建表压 真空表
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private void CreateDIPressureDialGaugeTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            // The instrument and its Category are set before the try, so the out parameter is
            // assigned on every path and the shared helper can branch on the category.
            instrument = new DIPressureDialGauge();
            instrument.Category = InstrumentCategory.PressureDialGauge;
            try
            {
                // The helper fills and returns the same object, or null on failure. The
                // ScaleDivision assignment that follows takes the UUT resolution value, and it
                // throws if the helper returned null.
                instrument = this.CreateDIPressureInstrumentTask(calTask, instrument);
                (instrument as DIPressureDialGauge).ScaleDivision = (double)calTask.UUT.UUTResolution.Value;

                // The profile is deserialized from CalProfileData and cast with as. A profile of
                // another type gives null, the Points access below throws, and the instrument has
                // no TestInfo.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
                // Every test point uses one decimal count: the largest GetDataDigits result among
                // the set points. With set points 1, 2.5 and 0.125, all three would be stored with
                // whichever count is highest, presumably that of 0.125.
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                // Each builder creates a new DITTestInfo with indication enabled and attaches
                // process settings to it. Only the settings type and a few flags differ between
                // instrument kinds.
                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                // Dial gauges use their own settings class, which adds a readout format and a
                // tapping flag, taken from the profile, to the common process settings.
                var psetting = new DITDialGaugeProcessTestSettings();
                psetting.ReadoutFormat = ReadoutFormatType.Normarl;
                psetting.TapEnable = currentProfile.IsTapping;
                psetting.Repeats = (ushort)currentProfile.Cycles;
                // Repeats is the profile's cycle count. A one-way division method runs a single
                // stroke; every other method runs two strokes.
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                // Reading timing is fixed, not read from the profile: one reading per point, 5 s
                // of dwell and 2 s between readings. The same values are used by every builder.
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                // Only logs the error. The out parameter keeps whatever object it referenced when
                // the failure happened, so the caller may receive an instrument without TestInfo.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 根据校准任务创建预压数字压力表
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private void CreateDIPressureDigitalGaugeTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureDigitalGauge();
            instrument.Category = InstrumentCategory.PressureDigitalGauge;
            try
            {
                instrument = this.CreateDIPressureInstrumentTask(calTask, instrument);
                // The helper set AccuracyDecimals to two plus the tolerance digits. For this kind
                // it is replaced by the resolution-based count (3 when there is no resolution).
                // The null-conditional chain treats a missing TError or Errors as zero segments
                // and skips the step.
                var error = instrument.TError;
                if ((error?.Errors?.Count() ?? 0) > 0)
                {
                    var segmentError = instrument.TError.Errors[0];
                    if (segmentError != null)
                    {
                        int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
                        (segmentError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = digits;
                    }
                }

                // Digital gauges read a PressureCalibrationProfile. Its set points become test
                // points that all share the largest decimal count.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                // Digital gauges use the plain process settings, with no tapping or readout
                // format.
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 根据校准任务创建压力开关
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private void CreateDIPressureSwitchTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureSwitch();
            instrument.Category = InstrumentCategory.PressureSwitch;
            try
            {
                instrument = this.CreateDIPressureInstrumentTask(calTask, instrument);
                // Same AccuracyDecimals replacement as for the digital gauge: resolution digits,
                // or 3 when there is no resolution.
                var error = instrument.TError;
                if ((error?.Errors?.Count() ?? 0) > 0)
                {
                    var segmentError = instrument.TError.Errors[0];
                    if (segmentError != null)
                    {
                        int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
                        (segmentError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = digits;
                    }
                }

                // The first profile point, if it is a SwitchCalibrationPointInfo, supplies the set
                // point, the set point's decimals and the deadband limits. The action type is
                // always High and the category PressureSwitch. An empty list or another point
                // class leaves these fields at their defaults.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureSwitchCalibrationProfile;
                if (currentProfile != null)
                {
                    var switchpoint = currentProfile.Points.FirstOrDefault() as SwitchCalibrationPointInfo;
                    if (switchpoint != null)
                    {
                        (instrument as DIPressureSwitch).SetPoint = switchpoint.SetPoint;
                        (instrument as DIPressureSwitch).SetpointDecimals = DecimalDigitsRound.GetDataDigits(switchpoint.SetPoint);
                        (instrument as DIPressureSwitch).SetActionType = SwitchSetActionType.High;
                        (instrument as DIPressureSwitch).SwitchCategory = SwitchCategory.PressureSwitch;
                        (instrument as DIPressureSwitch).DeadbandMin = switchpoint.DeadBandMin;
                        (instrument as DIPressureSwitch).DeadbandMax = switchpoint.DeadBandMax;
                    }
                }

                // The same profile points also become the test point list, using the shared
                // maximum decimal count.
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                // Switch tests use the with-supply settings: supply type mA, supply value 0 and
                // loop power off. Repeats and stroke mode still come from the profile.
                var psetting = new DITWithSupplyProcessTestSettings();
                psetting.RunningSupplyType = SupplyType.CurrentMiliAmp;
                psetting.ESourceLoopPower = false;
                psetting.RunningSupplyValue = 0;
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 根据校准任务创建压力变送器
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private void CreateDIPressureTransmitterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            // Transmitters get the same AccuracyDecimals replacement as the other pressure
            // builders after the shared helper runs.
            instrument = new DIPressureTransmitter();
            instrument.Category = InstrumentCategory.PressureTransmitter;
            try
            {
                instrument = this.CreateDIPressureInstrumentTask(calTask, instrument);
                var error = instrument.TError;
                if ((error?.Errors?.Count() ?? 0) > 0)
                {
                    var segmentError = instrument.TError.Errors[0];
                    if (segmentError != null)
                    {
                        int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
                        (segmentError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = digits;
                    }
                }

                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureTransmitterCalibrationProfile;

                TransmitterType type = TransmitterType.Analog;
                // The subtype ID picks the transmitter kind: 10030010 analog, 10030020 HART,
                // 10030030 fieldbus, 10030040 combined. Any other ID keeps analog. UUTSubType must
                // be non-null or the builder fails after the shared helper.
                switch (calTask.UUT.UUTSubType.UUTTypeID)
                {
                    case 10030010:
                        type = TransmitterType.Analog;
                        break;

                    case 10030020:
                        type = TransmitterType.Hart;
                        break;

                    case 10030030:
                        type = TransmitterType.FieldBus;
                        break;

                    case 10030040:
                        type = TransmitterType.Combined;
                        break;
                }
                (instrument as DIPressureTransmitter).TransmitterType = type;

                // The HART process type defaults to LOOP. For HART it follows the task's
                // HARTProcessItem ID (PV, AO, Percent or LOOP, with unmatched IDs staying LOOP).
                // Fieldbus gives Rplication and combined gives PVPercentCFG.
                HARTProcessType processType = HARTProcessType.LOOP;
                if (type == TransmitterType.Hart)
                {
                    // HARTProcessItem is only read for HART transmitters, so it can be null for
                    // the other kinds without causing a failure.
                    var id = calTask.UUT.HARTProcessItem.ID;
                    if (id.Equals(HART.PV.ID))
                    {
                        processType = HARTProcessType.PV;
                    }
                    else if (id.Equals(HART.AO.ID))
                    {
                        processType = HARTProcessType.AO;
                    }
                    else if (id.Equals(HART.Percent.ID))
                    {
                        processType = HARTProcessType.Percent;
                    }
                    else if (id.Equals(HART.LOOP.ID))
                    {
                        processType = HARTProcessType.LOOP;
                    }
                }
                else if (type == TransmitterType.FieldBus)
                {
                    processType = HARTProcessType.Rplication;
                }
                else if (type == TransmitterType.Combined)
                {
                    processType = HARTProcessType.PVPercentCFG;
                }
                (instrument as DIPressureTransmitter).HartProcessType = processType;

                // Test points are built after the transmitter and HART fields. A failure while
                // reading the subtype or HART item therefore leaves the instrument without
                // TestInfo.
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                TransmitterWireType transmitterWireType = TransmitterWireType.TwoWireWithPower;
                double transmitterPowerSupply = 0;
                if (calTask.UUT.UUTSubType.UUTTypeID == 10030010)//模拟输出型
                {
                    if (calTask.UUT.PressureTransimitterPowerSupplyType != null)
                    {
                        if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID)
                        {
                            transmitterWireType = TransmitterWireType.TwoWireNoPower;
                            transmitterPowerSupply = 0;
                        }
                        else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithPowerSuppluy.ID)
                        {
                            transmitterWireType = TransmitterWireType.TwoWireWithPower;
                            transmitterPowerSupply = 24;
                        }
                        else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.Three.ID)
                        {
                            transmitterWireType = TransmitterWireType.ThreeWire;
                            transmitterPowerSupply = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 24;
                        }
                        else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.Four.ID)
                        {
                            transmitterWireType = TransmitterWireType.FourWire;
                            transmitterPowerSupply = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 24;
                        }
                    }
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                // Transmitters use DITTransmitterProcessTestSettings with the same fixed timing
                // and profile-driven repeats and stroke mode as the other kinds.
                var psetting = new DITTransmitterProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 根据校准任务创建压力传感器
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private void CreateDIPressureTransducerTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            // Pressure sensors run the shared helper, whose PressureSensor branch chooses the
            // output range, then get the usual AccuracyDecimals replacement.
            instrument = new DIPressureSensor();
            instrument.Category = InstrumentCategory.PressureSensor;
            try
            {
                var iscco = Cal2.Wpf.ModuleBase.ACalProductInfo.Company == Cal2.Wpf.ModuleBase.CompanyName.CCC;
                instrument = this.CreateDIPressureInstrumentTask(calTask, instrument);
                var error = instrument.TError;
                if ((error?.Errors?.Count() ?? 0) > 0)
                {
                    var segmentError = instrument.TError.Errors[0];
                    if (segmentError != null)
                    {
                        int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
                        (segmentError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = digits;
                    }
                }

                // Sensors read a PressureCalibrationProfile. Their set points become test points
                // with the shared maximum decimal count, attached to plain process settings.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                SupplyType supplyType = SupplyType.NullType;
                double supplyCurrent = 0;

                if (iscco)
                {
                    var powersupplyUnit = calTask.UUT.PowerSupplyUnit.ToUpper();
                    if (powersupplyUnit == "MA")
                    {
                        supplyType = SupplyType.CurrentMiliAmp;
                        var supplyvalue = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 0;
                        if ((supplyvalue >= 0) && (supplyvalue <= 25)) { supplyCurrent = supplyvalue; }
                    }
                    else if (powersupplyUnit == "V")
                    {
                        supplyType = SupplyType.VoltageVolt;
                        var supplyvalue = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 0;
                        if ((supplyvalue >= 0) && (supplyvalue <= 16)) { supplyCurrent = supplyvalue; }
                    }
                    else if (powersupplyUnit == "MV")
                    {
                        supplyType = SupplyType.VoltageVolt;
                        var supplyvalue = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value / 1000 : 0;
                        if ((supplyvalue >= 0) && (supplyvalue <= 16)) { supplyCurrent = supplyvalue; }
                    }
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds =  5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 根据校准任务创建I-P转换器
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private void CreateDIIPConverterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            // I-P converters run the shared helper's IPConverter branch (electrical input,
            // pressure output), followed by the usual AccuracyDecimals replacement.
            instrument = new DIIPConverter();
            instrument.Category = InstrumentCategory.IPConverter;
            try
            {
                instrument = this.CreateDIPressureInstrumentTask(calTask, instrument);
                var error = instrument.TError;
                if ((error?.Errors?.Count() ?? 0) > 0)
                {
                    var segmentError = instrument.TError.Errors[0];
                    if (segmentError != null)
                    {
                        int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
                        (segmentError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = digits;
                    }
                }

                // The test points come from a PressureCalibrationProfile, so their set points are
                // on the converter's input side as the profile stores them.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5; ;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion Pressure

        #region Temperature

        private DIInstrument CreateDITemperatureInstrumentTask(CalibratorTaskInfo calTask, DIInstrument instrument)
        {
            // Shared filler for temperature kinds, mirroring the pressure helper: identity fields,
            // ranges, transfer function, search key and one percent span-error segment. It then
            // sets sensor and cold-junction defaults. Failures are logged and give a null return,
            // so the calling builder ends up with null.
            try
            {
                instrument.ID = Guid.NewGuid();
                instrument.CreateTime = DateTime.Now;
                instrument.CreationFlag = CreationFlag.Computer;
                // GroupID, coalesced text fields and the timestamp-based serial fallback follow
                // the same rules as in the pressure helper.
                instrument.GroupID = string.IsNullOrEmpty(this.FolderID) ? Guid.Empty : new Guid(this.FolderID);
                instrument.Location = calTask.UUT.InstallLocation ?? "";
                instrument.Model = calTask.UUT.Model ?? "";
                instrument.Name = calTask.UUT.Name;
                instrument.Note = calTask.UUT.Remark ?? "";
                instrument.Manufacturer = calTask.UUT.ManufacturerName ?? string.Empty;
                if (calTask.UUT.Customer != null)
                {
                    instrument.Owner = calTask.UUT.Customer.Name ?? "";
                }
                instrument.ResultCount = 0;
                instrument.SN = calTask.UUT.FactoryNo ?? DateTime.Now.ToString("yyyyMMddhhmmss");
                instrument.UpdateTime = instrument.CreateTime;

                // Both transmitter categories get separate input and output ranges built from the
                // task's signal bounds and units. GetDITRange never returns null.
                if (instrument.Category == InstrumentCategory.TemperatureTransmitter ||
                    instrument.Category == InstrumentCategory.TemperatureTransmitterWithSensor)
                {
                    instrument.InputRange = GetDITRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.InputSignalUnit);
                    instrument.OutputRange = GetDITRange(calTask.UUT.OutputSignalLRV,
                                                                    calTask.UUT.OutputSignalURV,
                                                                    calTask.UUT.OutputSignalUnit) ?? instrument.InputRange;
                }
                else
                {
                    // Indicators and switches use one range object for input and output, built
                    // from the input signal.
                    instrument.InputRange = instrument.OutputRange = GetDITRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.InputSignalUnit);
                }
                // The transfer function always comes from the task here; no temperature kind
                // forces a linear function.
                instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);

                if (instrument.XferFunction is DIStandardXferFunction)
                {
                    (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                    (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
                }

                instrument.SearchKey = new DITaskFuzzySearchKey();
                instrument.SearchKey.Location = instrument.Location;
                instrument.SearchKey.Name = instrument.Name;
                instrument.SearchKey.Note = instrument.Note;
                instrument.SearchKey.Owner = instrument.Owner;
                instrument.SearchKey.SN = instrument.SN;

                instrument.TError = new DITError();
                instrument.TError.CalType = ErrorCalType.TypeB;
                instrument.TError.DivideType = ErrorDivideType.EqualSquares;
                instrument.TError.Errors = new DISegmentError[1];

                // Segment decimals and the percent tolerance follow the pressure helper exactly.
                // None of the temperature builders overwrite AccuracyDecimals.
                int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;

                var segementError = new DISegmentError();
                segementError.ErrorType = ErrorType.Relative;
                segementError.SegmentInfo = new DISegmentInfo();
                segementError.SegmentInfo.LowerDecimals = digits;
                segementError.SegmentInfo.UpperDecimals = digits;
                segementError.SegmentInfo.Lower = instrument.InputRange.LRV;
                segementError.SegmentInfo.Upper = instrument.InputRange.URV;
                segementError.SegmentInfo.Unit = instrument.InputRange.Unit;
                segementError.Tolerace = new DISpanErrorTolerance();
                (segementError.Tolerace as DISpanErrorTolerance).Accuracy = (double)calTask.UUT.ToleranceSpan.Value;
                (segementError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = 2+ DecimalDigitsRound.GetDataDigits((double)calTask.UUT.ToleranceSpan.Value);
                var unittype = Selbera.Domain.Unit.Parse("%");
                segementError.Tolerace.ToleranceUnit = GetDIUnit(unittype);

                instrument.TError.Errors[0] = segementError;

                // Switches with a sensor are marked as not thermocouple and get no sensor name.
                // Every other kind copies the thermocouple flag, the input signal type's name and
                // its UUTTypeID as text, but only when that type object is present.
                if (instrument.Category == InstrumentCategory.TemperatureSwitchWithSensor)
                {
                    (instrument as DITemperatureInstrument).IsTC = false;
                }
                else
                {
                    // The sensor SN is the numeric UUTTypeID joined with an empty string, which
                    // gives its plain string form.
                    if (calTask.UUT.Pro_InputSignalTypeObject != null)
                    {
                        (instrument as DITemperatureInstrument).IsTC = calTask.UUT.IsPro_TC;
                        (instrument as DITemperatureInstrument).TSensorName = calTask.UUT.Pro_InputSignalTypeObject.Name;
                        (instrument as DITemperatureInstrument).TSensorSN = calTask.UUT.Pro_InputSignalTypeObject.UUTTypeID + "";
                    }
                }

                (instrument as DITemperatureInstrument).CJCType = CJCType.Inner;
                (instrument as DITemperatureInstrument).CJCSensorName = string.Empty;
                (instrument as DITemperatureInstrument).CJCSensorSN = string.Empty;
                (instrument as DITemperatureInstrument).CjcFixedValue = float.NaN;

                (instrument as DITemperatureInstrument).Wire = Wires.Three;

                // The CJC and wiring defaults set just above (inner CJC, empty CJC sensor name and
                // SN, NaN fixed value, three wires) apply to every temperature kind. Builders
                // overwrite them afterwards where their profile says otherwise.
                return instrument;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        private void CreateDITemperatureIndicatorTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DITemperatureIndicator();
            instrument.Category = InstrumentCategory.TemperatureIndicator;
            try
            {
                instrument = this.CreateDITemperatureInstrumentTask(calTask, instrument);

                // Indicators read a Pro_Digital_IndicatorCalibrationProfile. Its set points become
                // test points with the shared maximum decimal count.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as Pro_Digital_IndicatorCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                // The CJC mode maps Int_Ref to inner and Ext_Ref to outer; any other mode keeps
                // the helper's inner default. The profile's CJC value then replaces the helper's
                // NaN, and wiring is set to three.
                switch (currentProfile.CJCModeSelected.CJCModeType)
                {
                    case CJCTypeEnum.Int_Ref:
                        (instrument as DITemperatureIndicator).CJCType = CJCType.Inner;
                        break;

                    case CJCTypeEnum.Ext_Ref:
                        (instrument as DITemperatureIndicator).CJCType = CJCType.Outer;
                        break;
                }
                (instrument as DITemperatureIndicator).CjcFixedValue = currentProfile.CJCValue;
                (instrument as DITemperatureIndicator).Wire = Wires.Three;

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDITemperatureTransmitterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DITemperatureTransmitter();
            instrument.Category = InstrumentCategory.TemperatureTransmitter;
            try
            {
                instrument = this.CreateDITemperatureInstrumentTask(calTask, instrument);

                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as Pro_TransmittersCalibrationProfile;
                TransmitterType transmitterType = TransmitterType.Analog;
                HARTProcessType hartProcess = HARTProcessType.LOOP;
                // Subtype 40002010 is analog with LOOP, 40002020 HART with PV, 40002030 fieldbus
                // with Rplication, and 40002040 combined with PVPercentCFG. Unlisted IDs stay
                // analog with LOOP.
                switch (calTask.UUT.UUTSubType.UUTTypeID)
                {
                    case 40002010://模拟输出型
                        transmitterType = TransmitterType.Analog;
                        break;

                    case 40002020://模拟输出型（HART）
                        transmitterType = TransmitterType.Hart;
                        hartProcess = HARTProcessType.PV;
                        break;

                    case 40002030://现场总线型
                        transmitterType = TransmitterType.FieldBus;
                        hartProcess = HARTProcessType.Rplication;
                        break;

                    case 40002040://电动组合式
                        transmitterType = TransmitterType.Combined;
                        hartProcess = HARTProcessType.PVPercentCFG;
                        break;
                }
                (instrument as DITemperatureTransmitter).TransmitterType = transmitterType;
                (instrument as DITemperatureTransmitter).HartProcessType = hartProcess;

                // The CJC type follows the profile's mode as for indicators, and the profile's CJC
                // value replaces the helper's NaN.
                switch (currentProfile.CJCModeSelected.CJCModeType)
                {
                    case CJCTypeEnum.Int_Ref:
                        (instrument as DITemperatureTransmitter).CJCType = CJCType.Inner;
                        break;

                    case CJCTypeEnum.Ext_Ref:
                        (instrument as DITemperatureTransmitter).CJCType = CJCType.Outer;
                        break;
                }
                (instrument as DITemperatureTransmitter).CjcFixedValue = currentProfile.CJCValue;

                // Wiring follows the task's RTDWireType ID. Three independent checks choose two,
                // three or four wires, and an unmatched ID keeps two. RTDWireType must be non-null
                // or the builder fails here, before the test points are built.
                Wires wire = Wires.Two;
                var rtd = calTask.UUT.RTDWireType;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire2.ID) wire = Wires.Two;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire3.ID) wire = Wires.Three;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire4.ID) wire = Wires.Four;
                (instrument as DITemperatureTransmitter).Wire = wire;

                // The test points come from the flat profile point list and use the largest
                // decimal count among them.
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITTransmitterProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDITemperatureTransmitterWithSensorTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DITemperatureTransmitterWithSensor();
            instrument.Category = InstrumentCategory.TemperatureTransmitterWithSensor;
            try
            {
                instrument = this.CreateDITemperatureInstrumentTask(calTask, instrument);

                // The profile is a TemperatureDUTCalibrationProfile, where points are grouped into
                // typed test items rather than kept in one flat list.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as TemperatureDUTCalibrationProfile;

                TransmitterType transmitterType = TransmitterType.Analog;
                HARTProcessType hartProcess = HARTProcessType.LOOP;
                // Subtype 22001010 is analog with LOOP, 22001020 HART with PV, 22001030 fieldbus
                // with Rplication, and 22001040 combined with PVPercentCFG. Unlisted IDs stay
                // analog with LOOP.
                switch (calTask.UUT.UUTSubType.UUTTypeID)
                {
                    case 22001010://模拟输出型
                        transmitterType = TransmitterType.Analog;
                        break;

                    case 22001020://模拟输出型（HART）
                        transmitterType = TransmitterType.Hart;
                        hartProcess = HARTProcessType.PV;
                        break;

                    case 22001030://现场总线型
                        transmitterType = TransmitterType.FieldBus;
                        hartProcess = HARTProcessType.Rplication;
                        break;

                    case 22001040://电动组合型
                        transmitterType = TransmitterType.Combined;
                        hartProcess = HARTProcessType.PVPercentCFG;
                        break;
                }
                (instrument as DITemperatureTransmitterWithSensor).TransmitterType = transmitterType;
                (instrument as DITemperatureTransmitterWithSensor).HartProcessType = hartProcess;

                (instrument as DITemperatureTransmitterWithSensor).CJCType = CJCType.Inner;
                (instrument as DITemperatureTransmitterWithSensor).CjcFixedValue = 0;

                // The CJC type is fixed to inner with a fixed value of 0 instead of being read
                // from the profile. Wiring follows RTDWireType as in the plain transmitter,
                // defaulting to two wires.
                Wires wire = Wires.Two;
                var rtd = calTask.UUT.RTDWireType;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire2.ID) wire = Wires.Two;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire3.ID) wire = Wires.Three;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire4.ID) wire = Wires.Four;
                (instrument as DITemperatureTransmitterWithSensor).Wire = wire;

                // Points come only from the first test item of type Degree, and all use a fixed 3
                // decimals rather than the largest found. With no Degree item the test point list
                // stays empty, but the settings are still created.
                int digits = 3;
                List<DITPoint> pList = new List<DITPoint>();
                var setpointItem = currentProfile.TestItems.Where(t => t.Type == TemperatureCalibrationItemType.Degree)
                                                          .FirstOrDefault();
                if (setpointItem != null)
                {
                    var points = setpointItem.Points;

                    foreach (var pint in points)
                    {
                        pList.Add(new DITPoint(pint.SetPoint, digits));
                    }
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITTransmitterProcessTestSettings();
                // Repeats and stroke mode are read from the DUT profile itself, not from the
                // Degree item.
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDITemperatureIndicatorWithSensorTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DITemperatureIndicatorWithSensor();
            instrument.Category = InstrumentCategory.TemperatureIndicatorWithSensor;
            try
            {
                instrument = this.CreateDITemperatureInstrumentTask(calTask, instrument);

                // Indicators with a sensor use the same DUT profile type, a CJC type fixed to
                // inner with value 0, and wiring from RTDWireType.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as TemperatureDUTCalibrationProfile;

                (instrument as DITemperatureIndicatorWithSensor).CJCType = CJCType.Inner;
                (instrument as DITemperatureIndicatorWithSensor).CjcFixedValue = 0;

                Wires wire = Wires.Two;
                var rtd = calTask.UUT.RTDWireType;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire2.ID) wire = Wires.Two;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire3.ID) wire = Wires.Three;
                if (calTask.UUT.RTDWireType.ID == RTDWireType.Wire4.ID) wire = Wires.Four;
                (instrument as DITemperatureIndicatorWithSensor).Wire = wire;

                int digits = 3;
                List<DITPoint> pList = new List<DITPoint>();

                // As for the transmitter with sensor, only the first Degree item's points are
                // used, each with 3 decimals. No Degree item means an empty list.
                var point = currentProfile.TestItems.Where(t => t.Type == TemperatureCalibrationItemType.Degree)
                                                    .FirstOrDefault();
                if (point != null)
                {
                    var points = point.Points;

                    foreach (var pint in points)
                    {
                        pList.Add(new DITPoint(pint.SetPoint, digits));
                    }
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                // This kind uses plain process settings, while the transmitter with sensor uses
                // the transmitter settings class.
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDITemperatureSwitchTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DITemperatureSwitch();
            instrument.Category = InstrumentCategory.TemperatureSwitch;
            try
            {
                instrument = this.CreateDITemperatureInstrumentTask(calTask, instrument);

                (instrument as DITemperatureSwitch).TestTime = 100;

                // TestTime is fixed at 100 right after the shared helper. The first SwitchPoints
                // entry, if it is a ProNew_SwitchCalibrationPointInfo, gives the set point, its
                // decimals and the deadband. The action type is High and the category
                // PressureSwitch, as for the pressure switch.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as Pro_SwitchCalibrationProfile;
                if (currentProfile != null)
                {
                    var switchpoint = currentProfile.SwitchPoints.FirstOrDefault() as ProNew_SwitchCalibrationPointInfo;
                    if (switchpoint != null)
                    {
                        (instrument as DITemperatureSwitch).SetPoint = switchpoint.SetPoint;
                        (instrument as DITemperatureSwitch).SetpointDecimals = DecimalDigitsRound.GetDataDigits(switchpoint.SetPoint);
                        (instrument as DITemperatureSwitch).SetActionType = SwitchSetActionType.High;
                        (instrument as DITemperatureSwitch).SwitchCategory = SwitchCategory.PressureSwitch;
                        (instrument as DITemperatureSwitch).DeadbandMin = switchpoint.DeadBandMin;
                        (instrument as DITemperatureSwitch).DeadbandMax = switchpoint.DeadBandMax;
                    }
                }

                // The CJC mode and value come from the switch profile as for indicators, and
                // wiring is set to three.
                switch (currentProfile.CJCModeSelected.CJCModeType)
                {
                    case CJCTypeEnum.Int_Ref:
                        (instrument as DITemperatureSwitch).CJCType = CJCType.Inner;
                        break;

                    case CJCTypeEnum.Ext_Ref:
                        (instrument as DITemperatureSwitch).CJCType = CJCType.Outer;
                        break;
                }
                (instrument as DITemperatureSwitch).CjcFixedValue = currentProfile.CJCValue;
                (instrument as DITemperatureSwitch).Wire = Wires.Three;

                // The test point list is built from Points, which is a different collection from
                // the SwitchPoints used for the set point above.
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                // Temperature switches share the with-supply settings used by pressure and limit
                // switches: mA supply type, value 0, loop power off.
                var psetting = new DITWithSupplyProcessTestSettings();
                psetting.RunningSupplyType = SupplyType.CurrentMiliAmp;
                psetting.ESourceLoopPower = false;
                psetting.RunningSupplyValue = 0;
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDITemperatureSwitchWithSensorTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DITemperatureSwitchWithSensor();
            instrument.Category = InstrumentCategory.TemperatureSwitchWithSensor;
            try
            {
                instrument = this.CreateDITemperatureInstrumentTask(calTask, instrument);

                (instrument as DITemperatureSwitchWithSensor).TestTime = 100;

                // TestTime is fixed at 100. When no DUT profile is found, the block below is
                // skipped and the instrument has no TestInfo. The CJC type (inner), fixed value 0
                // and three wires are set after the block in every case that gets that far.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as TemperatureDUTCalibrationProfile;
                if (currentProfile != null)
                {
                    // Only the first test item of type Switch is used, and only when it is a
                    // TemperatureSwitchCalibrationItem. Otherwise the switch fields stay at their
                    // defaults.
                    var switchpoint = currentProfile.TestItems.Where(t => t.Type == TemperatureCalibrationItemType.Switch)
                                                              .FirstOrDefault() as TemperatureSwitchCalibrationItem;
                    if (switchpoint != null)
                    {
                        var firstpoint = switchpoint.Points.FirstOrDefault();
                        // With no points the set point falls back to 0.0. Its decimals are still
                        // computed from that value.
                        var setpoint = firstpoint != null ? firstpoint.SetPoint : 0.0;
                        // The deadband limits are not taken from the point: they are the UUT input
                        // range's LRV and URV. For an input range of 0 to 150, DeadbandMin becomes
                        // 0 and DeadbandMax 150.
                        var range = GetDITRange(calTask.UUT.InputSignalLRV,
                                                                calTask.UUT.InputSignalURV,
                                                                calTask.UUT.InputSignalUnit);
                        (instrument as DITemperatureSwitchWithSensor).SetPoint = setpoint;
                        (instrument as DITemperatureSwitchWithSensor).SetpointDecimals = DecimalDigitsRound.GetDataDigits(setpoint);
                        // The action type follows the first point's ControlType: High maps to High
                        // and any other control type to Low. A point of another class, or no point
                        // at all, gives High.
                        if (firstpoint != null && firstpoint is TemperatureSwitchCalPointInfo)
                            (instrument as DITemperatureSwitchWithSensor).SetActionType = (firstpoint as TemperatureSwitchCalPointInfo).ControlType == Cal2.MetrologyBase.Temperatures.TemperatureSwitchControlType.High ?
                                SwitchSetActionType.High :
                                SwitchSetActionType.Low;
                        else
                            (instrument as DITemperatureSwitchWithSensor).SetActionType = SwitchSetActionType.High;
                        (instrument as DITemperatureSwitchWithSensor).SwitchCategory = SwitchCategory.PressureSwitch;
                        (instrument as DITemperatureSwitchWithSensor).DeadbandMin = range.LRV;
                        (instrument as DITemperatureSwitchWithSensor).DeadbandMax = range.URV;

                        // TestInfo is only built when at least one switch point exists. Without
                        // points the instrument carries no test settings.
                        if (firstpoint != null)
                        {
                            // All points take the decimal count of the first set point, not the
                            // largest across points.
                            int digits = DecimalDigitsRound.GetDataDigits(setpoint);
                            List<DITPoint> pList = new List<DITPoint>();
                            foreach (var pint in switchpoint.Points)
                            {
                                pList.Add(new DITPoint(pint.SetPoint, digits));
                            }

                            instrument.TestInfo = new DITTestInfo();
                            instrument.TestInfo.IndicationEnable = true;
                            var psetting = new DITWithSupplyProcessTestSettings();
                            psetting.RunningSupplyType = SupplyType.CurrentMiliAmp;
                            psetting.ESourceLoopPower = false;
                            psetting.RunningSupplyValue = 0;
                            // Repeats come from the switch item's own Cycles. The stroke mode is
                            // always two strokes, whatever the division method.
                            psetting.Repeats = (ushort)switchpoint.Cycles;
                            psetting.ProcessMode = DIStroke.TwoStroke;
                            psetting.ReadingTimes = 1;
                            psetting.DwellTimeSeconds = 5;
                            psetting.ReadingIntervalSeconds = 2;
                            psetting.TestPointList = pList;
                            instrument.TestInfo.ProcessSetting = psetting;
                        }
                    }
                }

                (instrument as DITemperatureSwitchWithSensor).CJCType = CJCType.Inner;
                (instrument as DITemperatureSwitchWithSensor).CjcFixedValue = 0;
                (instrument as DITemperatureSwitchWithSensor).Wire = Wires.Three;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion Temperature

        #region Loop

        /// <summary>
        /// 根据校准任务创建Loop Instrument
        /// </summary>
        /// <param name="calTask">校准任务</param>
        private DIInstrument CreateDILoopInstrumentTask(CalibratorTaskInfo calTask, DIInstrument instrument)
        {
            // Shared filler for loop kinds: identity fields, ranges by category, transfer
            // function, search key and one percent span-error segment. The rules match the
            // pressure helper, and any failure is logged and returns null.
            try
            {
                instrument.ID = Guid.NewGuid();
                instrument.CreateTime = DateTime.Now;
                instrument.CreationFlag = CreationFlag.Computer;
                instrument.GroupID = string.IsNullOrEmpty(this.FolderID) ? Guid.Empty : new Guid(this.FolderID);
                instrument.Location = calTask.UUT.InstallLocation ?? "";
                instrument.Model = calTask.UUT.Model ?? "";
                instrument.Name = calTask.UUT.Name;
                instrument.Note = calTask.UUT.Remark ?? "";
                instrument.Manufacturer = calTask.UUT.ManufacturerName ?? string.Empty;
                if (calTask.UUT.Customer != null)
                {
                    instrument.Owner = calTask.UUT.Customer.Name ?? "";
                }
                instrument.ResultCount = 0;
                instrument.SN = calTask.UUT.FactoryNo ?? DateTime.Now.ToString("yyyyMMddhhmmss");
                instrument.UpdateTime = instrument.CreateTime;

                // Signal isolators ignore the task's signal bounds. Input and output share one
                // range fixed by the output unit: mA 4 to 20, mV 0 to 100, V 1 to 5, anything else
                // 0 to 0. A null OutputSignalUnit throws and the helper returns null.
                if (instrument.Category == InstrumentCategory.SignalIsolator)
                {
                    switch (calTask.UUT.OutputSignalUnit.ToUpper())
                    {
                        case "MA":
                            instrument.OutputRange = instrument.InputRange = GetDITRange(4, 20, calTask.UUT.OutputSignalUnit);
                            break;

                        case "MV":
                            instrument.OutputRange = instrument.InputRange = GetDITRange(0, 100, calTask.UUT.OutputSignalUnit);
                            break;

                        case "V":
                            instrument.OutputRange = instrument.InputRange = GetDITRange(1, 5, calTask.UUT.OutputSignalUnit);
                            break;

                        default:
                            instrument.OutputRange = instrument.InputRange = GetDITRange(0, 0, calTask.UUT.OutputSignalUnit);
                            break;
                    }
                }
                else if (instrument.Category == InstrumentCategory.LoopTransmitter)
                {
                    // Loop transmitters get independent input and output ranges from the task's
                    // signal bounds and units.
                    instrument.InputRange = GetDITRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.InputSignalUnit);
                    instrument.OutputRange = GetDITRange(calTask.UUT.OutputSignalLRV,
                                                                    calTask.UUT.OutputSignalURV,
                                                                    calTask.UUT.OutputSignalUnit);
                }
                else
                {
                    // Displayers and limit switches share one range object, built from the input
                    // signal, for both input and output.
                    instrument.OutputRange = instrument.InputRange = GetDITRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.InputSignalUnit);
                }

                // The transfer function comes from the task for every loop kind, including
                // isolators whose ranges are fixed.
                instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
                if (instrument.XferFunction is DIStandardXferFunction)
                {
                    (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                    (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
                }

                instrument.SearchKey = new DITaskFuzzySearchKey();
                instrument.SearchKey.Location = instrument.Location;
                instrument.SearchKey.Name = instrument.Name;
                instrument.SearchKey.Note = instrument.Note;
                instrument.SearchKey.Owner = instrument.Owner;
                instrument.SearchKey.SN = instrument.SN;

                instrument.TError = new DITError();
                instrument.TError.CalType = ErrorCalType.TypeB;
                instrument.TError.DivideType = ErrorDivideType.EqualSquares;
                instrument.TError.Errors = new DISegmentError[1];

                // Segment decimals, bounds and the percent span tolerance follow the same rules as
                // in the pressure helper.
                int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;

                var segementError = new DISegmentError();
                segementError.ErrorType = ErrorType.Relative;
                segementError.SegmentInfo = new DISegmentInfo();
                segementError.SegmentInfo.LowerDecimals = digits;
                segementError.SegmentInfo.UpperDecimals = digits;
                segementError.SegmentInfo.Lower = instrument.InputRange.LRV;
                segementError.SegmentInfo.Upper = instrument.InputRange.URV;
                segementError.SegmentInfo.Unit = instrument.InputRange.Unit;
                segementError.Tolerace = new DISpanErrorTolerance();
                (segementError.Tolerace as DISpanErrorTolerance).Accuracy = (double)calTask.UUT.ToleranceSpan.Value;
                (segementError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = 2 + DecimalDigitsRound.GetDataDigits((double)calTask.UUT.ToleranceSpan.Value);
                var unittype = Selbera.Domain.Unit.Parse("%");
                segementError.Tolerace.ToleranceUnit = GetDIUnit(unittype);

                instrument.TError.Errors[0] = segementError;

                var loop = instrument as DILoopInstrument;

                return instrument;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        private void CreateDILoopDisplayerTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DILoopDisplayer();
            instrument.Category = InstrumentCategory.LoopDisplayer;
            try
            {
                instrument = this.CreateDILoopInstrumentTask(calTask, instrument);

                // Loop indicators read a LOOPIndicatorsCalibrationProfile. Its set points become
                // test points with the largest decimal count, attached to plain process settings.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as LOOPIndicatorsCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDILoopTransmitterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DILoopTransmitter();
            instrument.Category = InstrumentCategory.LoopTransmitter;
            try
            {
                instrument = this.CreateDILoopInstrumentTask(calTask, instrument);

                // Loop transmitters read a LOOPSensorsTransmittersCalibrationProfile and use the
                // transmitter settings class.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as LOOPSensorsTransmittersCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITTransmitterProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDISignalIsolatorTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DISignalIsolator();
            instrument.Category = InstrumentCategory.SignalIsolator;
            try
            {
                instrument = this.CreateDILoopInstrumentTask(calTask, instrument);

                // Signal isolators read a LOOPSignalIsolatorConvertersCalibrationProfile. The test
                // points keep the profile's set points even though the instrument's range was
                // fixed by unit.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as LOOPSignalIsolatorConvertersCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDILimitSwitchTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DILimitSwitch();
            instrument.Category = InstrumentCategory.LimitSwitch;
            try
            {
                instrument = this.CreateDILoopInstrumentTask(calTask, instrument);

                (instrument as DILimitSwitch).TestTime = 100;

                // TestTime is fixed at 100. The first profile point, if it is a
                // Pro_SwitchCalibrationPointInfo, gives the set point, decimals and deadband, with
                // action High and category PressureSwitch.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as LOOPLimitSwitchesAlarmsCalibrationProfile;
                if (currentProfile != null)
                {
                    var switchpoint = currentProfile.Points.FirstOrDefault() as Pro_SwitchCalibrationPointInfo;
                    if (switchpoint != null)
                    {
                        (instrument as DILimitSwitch).SetPoint = switchpoint.SetPoint;
                        (instrument as DILimitSwitch).SetpointDecimals = DecimalDigitsRound.GetDataDigits(switchpoint.SetPoint);
                        (instrument as DILimitSwitch).SetActionType = SwitchSetActionType.High;
                        (instrument as DILimitSwitch).SwitchCategory = SwitchCategory.PressureSwitch;
                        (instrument as DILimitSwitch).DeadbandMin = switchpoint.DeadBandMin;
                        (instrument as DILimitSwitch).DeadbandMax = switchpoint.DeadBandMax;
                    }
                }

                // The same profile points become the test point list for the with-supply settings
                // below.
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITWithSupplyProcessTestSettings();
                psetting.RunningSupplyType = SupplyType.CurrentMiliAmp;
                psetting.ESourceLoopPower = false;
                psetting.RunningSupplyValue = 0;
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion Loop

        #region Flow

        private DIInstrument CreateDIFlowInstrumentTask(CalibratorTaskInfo calTask, DIInstrument instrument)
        {
            // Shared filler for flow kinds, with the same identity, search-key and error-segment
            // rules as the other helpers. It also caps the instrument's display decimals at three.
            // Failures are logged and give null.
            try
            {
                instrument.ID = Guid.NewGuid();
                instrument.CreateTime = DateTime.Now;
                instrument.CreationFlag = CreationFlag.Computer;
                instrument.GroupID = string.IsNullOrEmpty(this.FolderID) ? Guid.Empty : new Guid(this.FolderID);
                instrument.Location = calTask.UUT.InstallLocation ?? "";
                instrument.Model = calTask.UUT.Model ?? "";
                instrument.Name = calTask.UUT.Name;
                instrument.Note = calTask.UUT.Remark ?? "";
                instrument.Manufacturer = calTask.UUT.ManufacturerName ?? string.Empty;
                if (calTask.UUT.Customer != null)
                {
                    instrument.Owner = calTask.UUT.Customer.Name ?? "";
                }
                instrument.ResultCount = 0;
                instrument.SN = calTask.UUT.FactoryNo ?? DateTime.Now.ToString("yyyyMMddhhmmss");
                instrument.UpdateTime = instrument.CreateTime;

                // Flow integrators use one range from 0 to TotalFlow, named after the
                // FlowVT_InputItem, for both input and output. With no input item the unit string
                // is null, and GetDITRange returns the bounds without a unit.
                if (instrument.Category == InstrumentCategory.FlowIntegrator)
                {
                    instrument.InputRange = instrument.OutputRange = GetDITRange(0,
                        calTask.UUT.TotalFlow.Value, calTask.UUT.FlowVT_InputItem?.Name);
                }
                else
                {
                    // Other flow kinds get separate input and output ranges from the task's signal
                    // bounds and units.
                    instrument.InputRange = GetDITRange(calTask.UUT.InputSignalLRV,
                                                                    calTask.UUT.InputSignalURV,
                                                                    calTask.UUT.InputSignalUnit);
                    instrument.OutputRange = GetDITRange(calTask.UUT.OutputSignalLRV,
                                                                    calTask.UUT.OutputSignalURV,
                                                                    calTask.UUT.OutputSignalUnit) ?? instrument.InputRange;
                }

                instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
                if (instrument.XferFunction is DIStandardXferFunction)
                {
                    (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                    (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
                }

                instrument.SearchKey = new DITaskFuzzySearchKey();
                instrument.SearchKey.Location = instrument.Location;
                instrument.SearchKey.Name = instrument.Name;
                instrument.SearchKey.Note = instrument.Note;
                instrument.SearchKey.Owner = instrument.Owner;
                instrument.SearchKey.SN = instrument.SN;

                instrument.TError = new DITError();
                instrument.TError.CalType = ErrorCalType.TypeB;
                instrument.TError.DivideType = ErrorDivideType.EqualSquares;
                instrument.TError.Errors = new DISegmentError[1];

                int digits = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;

                var segementError = new DISegmentError();
                segementError.ErrorType = ErrorType.Relative;
                segementError.SegmentInfo = new DISegmentInfo();
                segementError.SegmentInfo.LowerDecimals = digits;
                segementError.SegmentInfo.UpperDecimals = digits;
                // For an integrator without a unit, the segment's Unit is null because it copies
                // the input range's unit.
                segementError.SegmentInfo.Lower = instrument.InputRange.LRV;
                segementError.SegmentInfo.Upper = instrument.InputRange.URV;
                segementError.SegmentInfo.Unit = instrument.InputRange.Unit;
                segementError.Tolerace = new DISpanErrorTolerance();
                (segementError.Tolerace as DISpanErrorTolerance).Accuracy = (double)calTask.UUT.ToleranceSpan.Value;
                (segementError.Tolerace as DISpanErrorTolerance).AccuracyDecimals = 2 + DecimalDigitsRound.GetDataDigits((double)calTask.UUT.ToleranceSpan.Value);
                var unittype = Selbera.Domain.Unit.Parse("%");
                segementError.Tolerace.ToleranceUnit = GetDIUnit(unittype);

                instrument.TError.Errors[0] = segementError;

                (instrument as DIFlowInstrument).Decimals = digits >= 3 ? 3 : digits;

                // Decimals was capped at 3 just above: a resolution giving 5 digits is stored as
                // 3, while 2 stays 2. Without a resolution the digit count is already 3.
                return instrument;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        private void CreateDIDPFlowmeterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIDPFlowmeter();
            instrument.Category = InstrumentCategory.DPFlowmeter;
            try
            {
                instrument = this.CreateDIFlowInstrumentTask(calTask, instrument);

                // DP flowmeters read a FLOWDeltaPressureFlowmetersCalibrationProfile. Its set
                // points become test points with the largest decimal count.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as FLOWDeltaPressureFlowmetersCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDIInstantaneousFlowmeterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIInstantaneousFlowmeter();
            instrument.Category = InstrumentCategory.InstantaneousFlowmeter;
            try
            {
                instrument = this.CreateDIFlowInstrumentTask(calTask, instrument);

                // Instantaneous flowmeters read a FLOWInstantaneousFlowmetersCalibrationProfile
                // and use plain process settings.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as FLOWInstantaneousFlowmetersCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void CreateDIVortexFlowmeterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DITurbineFlowmeter();
            instrument.Category = InstrumentCategory.TurbineFlowmeter;
            try
            {
                instrument = this.CreateDIFlowInstrumentTask(calTask, instrument);

                // Despite the method name, the instrument is a DITurbineFlowmeter. Its points come
                // from a FLOWTachometersVortexMetersCalibrationProfile.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as FLOWTachometersVortexMetersCalibrationProfile;
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        private void CreateDIFlowIntegratorTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIFlowIntegrator();
            instrument.Category = InstrumentCategory.FlowIntegrator;
            try
            {
                instrument = this.CreateDIFlowInstrumentTask(calTask, instrument);
                // The integrator-specific fields are only filled when the profile cast succeeds.
                var currentProfile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as FLOWVolumeTotalizersCalibrationProfile;
                // The flow unit uses ID 2000 with the input item's name; GetDIUnit would
                // substitute 2000 anyway for a name outside the recognised families. The frequency
                // unit is Hz and the voltage is fixed at 5. Pulse frequency, K parameter and total
                // flow are copied from the task, and the permissible error is taken from
                // Resolution.
                if (currentProfile != null)
                {
                    (instrument as DIFlowIntegrator).FlowUnit = GetDIUnit(2000,calTask.UUT.FlowVT_InputItem.Name);
                    (instrument as DIFlowIntegrator).FrequencyUnit = GetDIUnit(Selbera.Domain.Electricity.FrequencyUnit.Hz);
                    (instrument as DIFlowIntegrator).Frequency = calTask.UUT.PulseFrequency.Value;
                    (instrument as DIFlowIntegrator).Voltage = 5;
                    (instrument as DIFlowIntegrator).KParam = calTask.UUT.KParam.Value;
                    (instrument as DIFlowIntegrator).TotalFlow = calTask.UUT.TotalFlow.Value;
                    (instrument as DIFlowIntegrator).PermissibleeError = (double)calTask.UUT.Resolution.Value;
                }

                // Test points come from the volume-totalizer profile's points, using the largest
                // decimal count.
                int maxDecimalDight = GetMaxDecimalLength(currentProfile.Points);
                List<DITPoint> pList = new List<DITPoint>();
                foreach (var pint in currentProfile.Points)
                {
                    pList.Add(new DITPoint(pint.SetPoint, maxDecimalDight));
                }

                instrument.TestInfo = new DITTestInfo();
                instrument.TestInfo.IndicationEnable = true;
                var psetting = new DITProcessTestSettings();
                psetting.Repeats = (ushort)currentProfile.Cycles;
                psetting.ProcessMode = currentProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.OneStroke : DIStroke.TwoStroke;
                psetting.ReadingTimes = 1;
                psetting.DwellTimeSeconds = 5;
                psetting.ReadingIntervalSeconds = 2;
                psetting.TestPointList = pList;
                instrument.TestInfo.ProcessSetting = psetting;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion Flow

        #endregion Create DI

        #region Tools

        /// <summary>
        /// Converts a parsed unit into a DIUnit. The family comes from GetDIUnitType, and a unit
        /// outside the six recognised families gets ID 2000 instead of its own value. Display,
        /// description and symbol become the name, alias and official name.
        /// </summary>
        private DIUnit GetDIUnit(Selbera.Domain.Unit unit, bool isCustomized = false, int refUnitId = 0, double refFactor = 0)
        {
            var type = GetDIUnitType(unit);
            if (type == DIUnitType.CustomDeType)
            {
                return new DIUnit(2000, unit.Display, unit.Discription, unit.Symbol, type, isCustomized, refUnitId, refFactor);
            }

            return new DIUnit(unit.Value, unit.Display, unit.Discription, unit.Symbol, type, isCustomized, refUnitId, refFactor);
        }

        /// <summary>
        /// String-based variant. It classifies the unit by name, uses the given ID for recognised
        /// families and 2000 for custom ones. Alias and official name default to empty strings.
        /// </summary>
        private DIUnit GetDIUnit(int unitID, string unitName, string uniAlias = "", string unitOfficial = "", bool isCustomized = false, int refUnitId = 0, double refFactor = 0)
        {
            var type = GetDIUnitType(unitName);
            if (type == DIUnitType.CustomDeType)
            {
                return new DIUnit(2000, unitName, uniAlias, unitOfficial, type, isCustomized, refUnitId, refFactor);
            }

            return new DIUnit(unitID, unitName, uniAlias, unitOfficial, type, isCustomized, refUnitId, refFactor);
        }

        /// <summary>
        /// 压力范围
        /// </summary>
        private DIPressureRange GetDIPressureRange(double? lrv, double? urv, PressureSensorType ptype, string unit)
        {
            // Builds a pressure range from optional bounds, the sensor type and a unit string. Any
            // exception is logged and replaced by an empty DIPressureRange, so callers never
            // receive null from it.
            try
            {
                DITRange range = new DIPressureRange();
                // If either bound is missing, the pressure range is returned empty, with no
                // bounds, unit, type or name set.
                if (lrv.HasValue && urv.HasValue)
                {
                    range.Accuracy = string.Empty;
                    // Digits is always 6 and Accuracy empty. Only the bounds, pressure type, unit
                    // and name depend on the arguments.
                    range.Digits = 6;
                    range.LRV = lrv.Value;
                    range.URV = urv.Value;
                    if (range != null)
                    {
                        // Sensor codes G, A and D set gauge, absolute and differential; any other
                        // code gives NullType. A null ptype throws here, and the catch returns an
                        // empty pressure range.
                        switch (ptype.Value)
                        {
                            case "G":
                                (range as DIPressureRange).PType = PressureType.Gauge;
                                break;

                            case "A":
                                (range as DIPressureRange).PType = PressureType.Absolute;
                                break;

                            case "D":
                                (range as DIPressureRange).PType = PressureType.Differential;
                                break;

                            default:
                                (range as DIPressureRange).PType = PressureType.NullType;
                                break;
                        }

                        // The unit string is parsed into a unit, converted by GetDIUnit, and the
                        // range's Name copies that unit's name.
                        Selbera.Domain.Unit punit = Selbera.Domain.Unit.Parse(unit);
                        range.Unit = GetDIUnit(punit);
                        range.Name = range.Unit.Name;
                    }
                }

                return (range as DIPressureRange);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return new DIPressureRange();
            }
        }

        /// <summary>
        /// Builds a plain range from optional bounds and a unit string. Missing bounds give an
        /// empty range and a parse failure gives a new empty one, so the result is never null.
        /// </summary>
        private DITRange GetDITRange(double? lrv, double? urv, string unit)
        {
            try
            {
                DITRange range = new DITRange();
                if (lrv.HasValue && urv.HasValue)
                {
                    range.Accuracy = string.Empty;
                    range.Digits = 6;
                    range.LRV = lrv.Value;
                    range.URV = urv.Value;

                    // A null unit keeps the bounds but leaves the range with no unit or name. The
                    // flow integrator relies on this when its input item is missing.
                    if (unit == null)
                    {
                        return range;
                    }

                    Selbera.Domain.Unit punit = Selbera.Domain.Unit.Parse(unit);
                    range.Unit = GetDIUnit(punit);
                    range.Name = range.Unit.Name;
                    return range;
                }

                return range;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return new DITRange();
            }
        }

        /// <summary>
        /// Maps the task's transfer function by ID. Unknow and Linear give linear, while SquareRoot
        /// and Square map to their namesakes. Any other ID keeps the linear default. A null
        /// argument throws on .ID, and the catch also returns a linear DIStandardXferFunction.
        /// </summary>
        private DIXferFunction GetDIXferFunction(TransferFunction acalTransferFunction)
        {
            try
            {
                DIXferFunction xferFunction = new DIStandardXferFunction();
                xferFunction.FunType = XferFunType.Linear;
                var id = acalTransferFunction.ID;
                if (id.Equals(TransferFunction.Unknow.ID))
                {
                    xferFunction.FunType = XferFunType.Linear;
                }
                else if (id.Equals(TransferFunction.Linear.ID))
                {
                    xferFunction.FunType = XferFunType.Linear;
                }
                else if (id.Equals(TransferFunction.SquareRoot.ID))
                {
                    xferFunction.FunType = XferFunType.SquareRoot;
                }
                else if (id.Equals(TransferFunction.Square.ID))
                {
                    xferFunction.FunType = XferFunType.Square;
                }
                return xferFunction;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return new DIStandardXferFunction { FunType = XferFunType.Linear };//默认线性
            }
        }

        /// <summary>
        /// 获取标准点的最大小数位数
        /// </summary>
        private int GetMaxDecimalLength(ObservableCollection<CalibrationPointInfo> pointsInfoList)
        {
            // Starts at 0, so an empty collection, or one whose set points are all NaN, yields 0
            // decimals.
            int maxSetPointDecimal = 0;
            foreach (var p in pointsInfoList)
            {
                // NaN set points are skipped. Of the rest, the largest GetDataDigits result is
                // kept; results of 1, 3 and 2 give 3.
                if (!double.IsNaN(p.SetPoint))
                {
                    int pLength = DecimalDigitsRound.GetDataDigits(p.SetPoint);
                    maxSetPointDecimal = maxSetPointDecimal > pLength ? maxSetPointDecimal : pLength;
                }
            }

            return maxSetPointDecimal;
        }

        /// <summary>
        /// 获取返回对象芯的单位类型
        /// </summary>
        private DIUnitType GetDIUnitType(Selbera.Domain.Unit unit)
        {
            // Tests temperature, pressure, voltage, current, resistance and frequency in that
            // order and returns the first match. The order matters only if a unit matches more
            // than one family. Anything unmatched is the custom type, which GetDIUnit turns into
            // ID 2000.
            if (Selbera.Domain.Thermology.TemperatureUnit.IsUnit(unit))//温度类型
            {
                return DIUnitType.TemperatureType;
            }
            else if (Selbera.Domain.Mechanics.PressureUnit.IsUnit(unit))//压力类型
            {
                return DIUnitType.PressureType;
            }
            else if (Selbera.Domain.Electricity.VoltageUnit.IsUnit(unit))//电压类型
            {
                return DIUnitType.VoltageType;
            }
            else if (Selbera.Domain.Electricity.CurrentUnit.IsUnit(unit))//电流类型
            {
                return DIUnitType.CurrentType;
            }
            else if (Selbera.Domain.Electricity.ResistanceUnit.IsUnit(unit))//电阻类型
            {
                return DIUnitType.ResistanceType;
            }
            else if (Selbera.Domain.Electricity.FrequencyUnit.IsUnit(unit))//频率类型
            {
                return DIUnitType.FrequencyType;
            }
            else
            {
                return DIUnitType.CustomDeType;
            }
        }

        /// <summary>
        /// Same checks in the same order on a unit name string. The string overload of GetDIUnit
        /// uses it, with the same fallback to the custom type.
        /// </summary>
        private DIUnitType GetDIUnitType(string unit)
        {
            if (Selbera.Domain.Thermology.TemperatureUnit.IsUnit(unit))//温度类型
            {
                return DIUnitType.TemperatureType;
            }
            else if (Selbera.Domain.Mechanics.PressureUnit.IsUnit(unit))//压力类型
            {
                return DIUnitType.PressureType;
            }
            else if (Selbera.Domain.Electricity.VoltageUnit.IsUnit(unit))//电压类型
            {
                return DIUnitType.VoltageType;
            }
            else if (Selbera.Domain.Electricity.CurrentUnit.IsUnit(unit))//电流类型
            {
                return DIUnitType.CurrentType;
            }
            else if (Selbera.Domain.Electricity.ResistanceUnit.IsUnit(unit))//电阻类型
            {
                return DIUnitType.ResistanceType;
            }
            else if (Selbera.Domain.Electricity.FrequencyUnit.IsUnit(unit))//频率类型
            {
                return DIUnitType.FrequencyType;
            }
            else
            {
                return DIUnitType.CustomDeType;
            }
        }
        #endregion Tools
    }
}
