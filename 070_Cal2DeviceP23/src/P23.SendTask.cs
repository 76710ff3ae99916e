/*
 * Turns a calibration task for a pressure instrument into a device task object and downloads it to
 * the calibrator, recording success in the task's IsDownload flag. SendTask picks a builder by
 * instrument type through ConvertToDIInstrument. Each builder starts from
 * CreateDIPressureInstrumentTask, which runs CreateDIInstrumentTask to fill the common fields,
 * ranges, transfer function and span error, then sets the pressure type. The builder then adds its
 * own scale division, test points and test settings. The device connection is used only while
 * holding _lock.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Device.P23
{
    public partial class P23 : Cal2.Device.Base.Multimeters.MultimeterBase, Cal2.Device.Interfaces.Pressure.IPressureSource, Cal2.Device.Interfaces.Base.ISolutionDevice, Cal2.Device.Interfaces.Base.IDevice, IDisposable, Cal2.Device.Interfaces.Pressure.IPressureController, Cal2.Device.Interfaces.Pressure.IPressureGauge, Cal2.Device.Interfaces.Pressure.IMultiPressureRange, Cal2.Device.Interfaces.Others.ITapper, Cal2.Device.Interfaces.Electrics.IHARTTransmitter, Cal2.Device.Interfaces.Electrics.IFieldbusTransmitter, Cal2.Device.Interfaces.Pressure.IGetInnerPressureModuleInfo, Cal2.Device.Interfaces.Pressure.IGetMultipleExternalPressureModuleInfo, Cal2.Device.Interfaces.Pressure.IPressureSwitchAutoMeasure, Cal2.Device.Interfaces.Electrics.IProfibusTransmitter, Cal2.Device.Interfaces.Pressure.IPressureControlRate, Cal2.Device.Interfaces.Pressure.IManualSwitchControlPressureModule, Cal2.Device.Interfaces.Pressure.IMultiControlModuleOrRange, Cal2.Device.Interfaces.Extends.ICalibratorTask, Cal2.Device.Interfaces.Electrics.IMultimeter, Cal2.Device.Interfaces.Electrics.I24VPower, Cal2.Device.Interfaces.Electrics.IMultimeterWithLoopPower, Cal2.Device.Interfaces.Electrics.IMultiSource, Cal2.Device.Interfaces.IMeasuringCapability, Cal2.Device.Interfaces.Base.IInstallDriver, Cal2.Device.Interfaces.ICalibrationTaskCapability, Cal2.Device.Interfaces.Transmitter.IHartProcessValue, Cal2.Device.Interfaces.Transmitter.IProfibusProcessValue, Cal2.Device.Interfaces.Transmitter.IHartTransmitterRemoteComm, Cal2.Device.Interfaces.Pressure.Transmitter.IPressureTransmitterAdditionalPowerSupply, Cal2.Device.Interfaces.Pressure.IPressureBlowdown, Cal2.Device.Interfaces.Pressure.IWaitZero, Cal2.Device.Interfaces.Pressure.IDriveCPS
    {
        // A null task is ignored and its flags are left unchanged; an instrument type with no
        // builder marks the task as not downloaded without touching the device.
        public void SendTask(ref Cal2.DomainModel.CalibratorTask.CalibratorTaskInfo taskInfo)
        {
            if (taskInfo == null) return;
            Selbera.Comm.Devices.DPC2.DIInstrument instrument = ConvertToDIInstrument(taskInfo);
            if (instrument == null)
            {
                taskInfo.IsDownload = false;
                return;
            }
            // The clear-then-add pair runs under _lock so that no other device call on this
            // instance can run between the two commands.
            lock (_lock)
            {
                // The device task ID is taken from UUTID when it parses as a Guid, so the old task
                // with that ID is cleared first and a resend replaces it. When UUTID does not
                // parse, the builder assigns a fresh Guid and there is nothing to clear.
                Guid uuid; if (System.Guid.TryParse(taskInfo.UUT.UUTID, out uuid))
                {
                    _DeviceCommInstance.ClearTask(uuid.ToString());
                }
                var response = _DeviceCommInstance.SetTaskAddTask(instrument);
                // IsDownload mirrors only the add response; the result of ClearTask is not
                // checked.
                if (response.IsCorrect)
                {
                    taskInfo.IsDownload = true;
                }
                else
                {
                    taskInfo.IsDownload = false;
                }
            }
        }

        // Returns null for any UUT type not listed, including a type whose builder leaves the out
        // value null. SendTask treats that null as a failed download.
        private Selbera.Comm.Devices.DPC2.DIInstrument ConvertToDIInstrument(Cal2.DomainModel.CalibratorTask.CalibratorTaskInfo calTask)
        {
            Selbera.Comm.Devices.DPC2.DIInstrument diInstance = null;
            switch (calTask.UUTType.UUTTypeID)
            {
                // Both dial-gauge kinds share one builder, so they produce the same device task
                // shape.
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
                    CreateDIPressureDialGaugeTask(calTask, out diInstance);
                    break;
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                    CreateDIPressureDigitalGaugeTask(calTask, out diInstance);
                    break;
                case UUTTypeConstant.P_TRANSMITTER:
                    CreateDIPressureTransmitterTask(calTask, out diInstance);
                    break;
                case UUTTypeConstant.P_SWITCHES:
                    CreateDIPressureSwitchTask(calTask, out diInstance);
                    break;
                case UUTTypeConstant.P_IPCONVERTERS:
                    CreateDIIPConverterTask(calTask, out diInstance);
                    break;
                case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
                    CreateDIPressureContactGaugeTask(calTask, out diInstance);
                    break;
                case UUTTypeConstant.P_SENSOR:
                    CreateDIPressureTransducerTask(calTask, out diInstance);
                    break;
            }
            return diInstance;
        }
        #region 属性类型创建

        // Fills the range shared by input and output ranges with fixed display settings: 2
        // decimals, 6 digits and unbounded limits. Both bounds must have values, because Value
        // throws InvalidOperationException on an empty nullable; the callers check this first.
        private void GetDITRange(double? lrv, double? urv, Selbera.Comm.Devices.DPC2.DITRange range)
        {
            range.Accuracy = string.Empty;
            range.Decimals = 2;
            range.Digits = 6;
            range.LRV = lrv.Value;
            range.URV = urv.Value;
            range.Name = string.Empty;
            range.Setting = new Selbera.Comm.Devices.DPC2.DITRangeSetting()
                                {
                                    DigitsLower = 4,
                                    DigitsUpper = 6,
                                    LowerLimit = double.MinValue,
                                    UpperLimit = double.MaxValue
                                };
        }

        // Always returns a DIPressureRange, never null. When either bound is missing, the range
        // comes back with default fields and no unit, and the output range will not fall back to
        // it through a null check.
        private Selbera.Comm.Devices.DPC2.DIPressureRange GetInputDITRange(double? lrv, double? urv, Cal2.MetrologyBase.PressureSensorType ptype, string unit)
        {
            Selbera.Comm.Devices.DPC2.DITRange range = new Selbera.Comm.Devices.DPC2.DIPressureRange();
            if (lrv.HasValue && urv.HasValue)
            {
                GetDITRange(lrv, urv, range);
                if (range != null)
                {
                    // Sensor type codes map directly: "G" is Gauge, "A" is Absolute, "D" is Dpt,
                    // and any other code becomes Undefine.
                    switch (ptype.Value)
                    {
                        case "G":
                            (range as Selbera.Comm.Devices.DPC2.DIPressureRange).
                                PType = Selbera.Comm.Data.Common.PressureType.Gauge;
                            break;
                        case "A":
                            (range as Selbera.Comm.Devices.DPC2.DIPressureRange).
                                PType = Selbera.Comm.Data.Common.PressureType.Absolute;
                            break;
                        case "D":
                            (range as Selbera.Comm.Devices.DPC2.DIPressureRange).
                                PType = Selbera.Comm.Data.Common.PressureType.Dpt;
                            break;
                        default:
                            (range as Selbera.Comm.Devices.DPC2.DIPressureRange).
                                PType = Selbera.Comm.Data.Common.PressureType.Undefine;
                            break;
                    }
                    // The unit string is parsed into the device unit ID and display name, and the
                    // result is tagged as an input unit.
                    Selbera.Domain.Unit u= Selbera.Domain.Unit.Parse(unit);
                    range.Unit = new Selbera.Comm.Devices.DPC2.DIUnit()
                                   {
                                       Id = u.Value,
                                       Name = u.Display,
                                       UnitType = Selbera.Comm.Devices.DPC2.DIUnitType.InputUnit
                                   };
                }
            }
            return range as Selbera.Comm.Devices.DPC2.DIPressureRange;
        }

        // Unlike the input range, this returns null when either bound is missing.
        // CreateDIInstrumentTask relies on that null to reuse the input range as the output range.
        private Selbera.Comm.Devices.DPC2.DITRange GetOutputDITRange(double? lrv, double? urv, string unit)
        {
            Selbera.Comm.Devices.DPC2.DITRange range = new Selbera.Comm.Devices.DPC2.DITRange();
            if (lrv.HasValue && urv.HasValue)
            {
                GetDITRange(lrv, urv, range);
                Selbera.Domain.Unit u = Selbera.Domain.Unit.Parse(unit);
                range.Unit = new Selbera.Comm.Devices.DPC2.DIUnit()
                {
                    Id = u.Value,
                    Name = u.Display,
                    UnitType = Selbera.Comm.Devices.DPC2.DIUnitType.OutputUnit
                };
                return range;
            }
            else return null;
        }

        #endregion

        #region 测试点

        // Finds the largest decimal digit count among the set points, skipping NaN entries, so
        // every test point is sent with the same precision. For example, set points 0.5 and 1.25
        // with digit counts 1 and 2 give 2. An empty list gives 0.
        private int GetMaxDecimalLength(System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> pointsInfoList)
        {
            int maxLength = 0;
            foreach (var item in pointsInfoList)
            {
                if (!double.IsNaN(item.SetPoint))
                {
                    int length = Cal2.Util.DecimalDigitsRound.GetDataDigits(item.SetPoint);
                    maxLength = maxLength > length ? maxLength : length;
                }
            }
            return maxLength;
        }
        #endregion

        #region 任务
        // Fills the fields that every instrument type shares and returns the same object it was
        // given. The UUT must have InputSignalLRV, InputSignalURV and ToleranceSpan set, because
        // the span error reads their Value and throws when any is empty.
        private Selbera.Comm.Devices.DPC2.DIInstrument
            CreateDIInstrumentTask(Cal2.DomainModel.CalibratorTask.CalibratorTaskInfo calTask, Selbera.Comm.Devices.DPC2.DIInstrument instrument)
        {
            #region 基础设置(无条件赋值)

            // 创建时间
            instrument.CreateTime = DateTime.Now;
            // 创建方式
            instrument.CreationFlag = Selbera.Comm.Devices.DPC2.CreationFlag.Manual;
            // An empty FolderID gives Guid.Empty. A non-empty value must be a valid Guid string,
            // or the Guid constructor throws FormatException.
            instrument.GroupID = string.IsNullOrEmpty(FolderID) ? Guid.Empty : new Guid(FolderID);
            // 基础信息
            #region 基础信息

            // 产生任务 ID
            Guid guid;
            // Reusing the UUT's own ID lets SendTask clear a previous copy of the same task on the
            // device.
            instrument.ID = Guid.TryParse(calTask.UUT.UUTID, out guid) ? guid : Guid.NewGuid();

            #endregion

            #region 量程

            // 输入量程
            instrument.InputRange = GetInputDITRange(calTask.UUT.InputSignalLRV, calTask.UUT.InputSignalURV, calTask.UUT.PressureSensorType, calTask.UUT.InputSignalUnit);
            #endregion
            instrument.Location = calTask.UUT.InstallLocation ?? "";
            instrument.Model = calTask.UUT.Model ?? "";
            instrument.Name = calTask.UUT.Name;
            instrument.Note = calTask.UUT.Remark ?? "";

            // 输出量程
            instrument.OutputRange = GetOutputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV, calTask.UUT.OutputSignalUnit) ?? instrument.InputRange;
            
            instrument.Owner = calTask.UUT.Customer?.Name??"";
            instrument.ResultCount = 0;
            // Without a factory number, the serial number falls back to the current time formatted
            // as a string.
            instrument.SN =calTask.UUT.FactoryNo ?? DateTime.Now.ToString("yyyyMMddhhmmss");

            // GetDIXferFunction always returns a DIStandardXferFunction, so this branch attaches
            // the input and output ranges to it.
            instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
            if(instrument.XferFunction is Selbera.Comm.Devices.DPC2.DIStandardXferFunction)
            {
                ((Selbera.Comm.Devices.DPC2.DIStandardXferFunction)instrument.XferFunction).InputInfo = instrument.InputRange;
                ((Selbera.Comm.Devices.DPC2.DIStandardXferFunction)instrument.XferFunction).OutputInfo= instrument.OutputRange;
            }
            
            // The search key copies the already-defaulted fields, so it holds empty strings rather
            // than nulls, except for Name, which is copied as given.
            instrument.SearchKey = new Selbera.Comm.Devices.DPC2.DITaskFuzzySearchKey()
            {
                Location = instrument.Location,
                Name = instrument.Name,
                Note = instrument.Note,
                Owner = instrument.Owner,
                SN = instrument.SN
            };
            instrument.UpdateTime = instrument.CreateTime;
            // The error definition uses one fixed segment. The array is created with one empty
            // slot, which is filled below.
            instrument.TError = new Selbera.Comm.Devices.DPC2.DITError()
            {
                CalType = Selbera.Comm.Devices.DPC2.ErrorCalType.ByCalibrator,
                DivideType = Selbera.Comm.Devices.DPC2.ErrorDivideType.Fixed,
                Errors = new Selbera.Comm.Devices.DPC2.DISegmentError[1]
            };

            #region 误差定义

            // Input decimals follow the digit count of the UUT resolution, with 3 used when no
            // resolution is set.
            int inputdecicomlen = calTask.UUT.Resolution.HasValue ? Cal2.Util.DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
            Selbera.Domain.Unit u= Selbera.Domain.Unit.Parse(calTask.UUT.InputSignalUnit);
            // The single segment covers the whole input range, from LRV to URV, and uses a
            // span-percentage tolerance. AccuracyDecimals adds 2 to the tolerance's own digit
            // count: a tolerance of 0.25 with 2 reported digits gives 4.
            instrument.TError.Errors[0] = new Selbera.Comm.Devices.DPC2.DISegmentError()
            {
                ErrorType = Selbera.Comm.Devices.DPC2.ErrorType.Span,
                SegmentInfo = new Selbera.Comm.Devices.DPC2.DISegmentInfo()
                {
                    Lower = calTask.UUT.InputSignalLRV.Value,
                    LowerDecimals = inputdecicomlen,
                    Upper = calTask.UUT.InputSignalURV.Value,
                    UpperDecimals = inputdecicomlen,
                    Unit = new Selbera.Comm.Devices.DPC2.DIUnit()
                    {
                        Id = u.Value,
                        Name = u.Display,
                        UnitType = Selbera.Comm.Devices.DPC2.DIUnitType.InputUnit
                    }
                },
                Tolerace = new Selbera.Comm.Devices.DPC2.DISpanErrorTolerance()
                {
                    Accuracy = calTask.UUT.ToleranceSpan.Value,
                    AccuracyDecimals = 2 + Cal2.Util.DecimalDigitsRound.GetDataDigits(calTask.UUT.ToleranceSpan.Value),
                    ToleranceUnit = new Selbera.Comm.Devices.DPC2.DIUnit()
                    {
                        Id = Selbera.Domain.Unit.Parse("%").Value,
                        Name = Selbera.Domain.Unit.Parse("%").Display,
                        UnitType = Selbera.Comm.Devices.DPC2.DIUnitType.ErrorUnit
                    }
                }
            };
            #endregion

            #endregion


            return instrument;
        }

        // Starts as linear and changes only for the Square ID. Unknow, Linear and any unmatched ID
        // all leave the function linear.
        private Selbera.Comm.Devices.DPC2.DIXferFunction GetDIXferFunction(Cal2.DomainModel.TransferFunction acalTransferFunction)
        {
            Selbera.Comm.Devices.DPC2.DIXferFunction dixferfunction = new Selbera.Comm.Devices.DPC2.DIStandardXferFunction() { FunType = Selbera.Comm.Devices.DPC2.XferFunType.Linear };
            var fieldIndex = acalTransferFunction.ID;
            if (fieldIndex.Equals(DomainModel.TransferFunction.Unknow.ID))
            {
                dixferfunction.FunType = Selbera.Comm.Devices.DPC2.XferFunType.Linear;
            }
            else
            {
                fieldIndex = acalTransferFunction.ID;
                if (fieldIndex.Equals(DomainModel.TransferFunction.Linear.ID))
                {
                    dixferfunction.FunType = Selbera.Comm.Devices.DPC2.XferFunType.Linear;
                }
                else
                {
                    fieldIndex = acalTransferFunction.ID;
                    if (fieldIndex.Equals(DomainModel.TransferFunction.Square.ID))
                    {
                        dixferfunction.FunType = Selbera.Comm.Devices.DPC2.XferFunType.Square;
                    }
                }
            }
            return dixferfunction;
        }

        // The instrument passed in must be a DIPressureInstrument. Otherwise the as cast gives
        // null and setting PType throws NullReferenceException.
        private Selbera.Comm.Devices.DPC2.DIInstrument
           CreateDIPressureInstrumentTask(Cal2.DomainModel.CalibratorTask.CalibratorTaskInfo calTask, Selbera.Comm.Devices.DPC2.DIInstrument instrument)
        {
            instrument = CreateDIInstrumentTask(calTask, instrument);
            Selbera.Comm.Devices.DPC2.DIPressureType ptype = Selbera.Comm.Devices.DPC2.DIPressureType.Gauge;
            // Unlike the input range mapping, an unrecognised sensor code keeps the Gauge default
            // here instead of becoming undefined.
            switch (calTask.UUT.PressureSensorType.Value)
            {
                case "G":
                    ptype = Selbera.Comm.Devices.DPC2.DIPressureType.Gauge;
                    break;
                case "A":
                    ptype = Selbera.Comm.Devices.DPC2.DIPressureType.Absolute;
                    break;
                case "D":
                    ptype = Selbera.Comm.Devices.DPC2.DIPressureType.Dpt;
                    break;
            }
            (instrument as Selbera.Comm.Devices.DPC2.DIPressureInstrument).PType = ptype;
            return instrument;
        }

        #region 压力表（含数字压力计）


        // Builds the dial-gauge task. Indication testing is always on and contact testing always
        // off, whatever the profile flags say.
        private void CreateDIPressureDialGaugeTask(Cal2.DomainModel.CalibratorTask.CalibratorTaskInfo calTask, out Selbera.Comm.Devices.DPC2.DIInstrument instrument)
        {
            instrument = new Selbera.Comm.Devices.DPC2.DIPressureDialGauge()
            {
                Category = Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureDigitalGauge
            };
            // The common fields are filled before the dial-specific ones, because this call
            // returns the instrument that is then cast back to DIPressureDialGauge.
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);


            (instrument as Selbera.Comm.Devices.DPC2.DIPressureDialGauge).ScaleDivision =
                (double)calTask.UUT.UUTResolution.Value;

            // The stored profile data must describe a pressure calibration profile. Otherwise the
            // as cast gives null and reading its points throws.
            var profile = Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile;

            // One shared decimal length is applied to every test point built below.
            int len = GetMaxDecimalLength(profile.Points);

            //给测试点赋值
            List<Selbera.Comm.Devices.DPC2.DITPoint> points = new List<Selbera.Comm.Devices.DPC2.DITPoint>();
            foreach (Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo item in profile.Points)
            {
                points.Add(new Selbera.Comm.Devices.DPC2.DITPoint(item.SetPoint, len));
            }

            // Cycles becomes the repeat count as a ushort, and a one-way division method selects a
            // single stroke, otherwise two. Readings per point, dwell time and reading interval
            // are fixed at 1, 5 s and 2 s.
            instrument.TestInfo = new Selbera.Comm.Devices.DPC2.DITTestInfo()
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new Selbera.Comm.Devices.DPC2.DITDialGaugeProcessTestSettings()
                {
                    ReadoutFormat = Selbera.Comm.Devices.DPC2.ReadoutFormatType.Normal,
                    Repeats = (ushort)profile.Cycles,
                    ProcessMode = profile.DivisionMethod ==
                                  Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay ?
                                  Selbera.Comm.Devices.DPC2.DIStroke.One : Selbera.Comm.Devices.DPC2.DIStroke.Two
                    ,
                    TapEnable = profile.IsTapping,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TestPointList = points
                }
            };
        }
        #endregion

        #region 电接点压力计

        // Builds the electric-contact gauge task. Both indication testing and contact testing
        // follow the profile's enable flags.
        private void CreateDIPressureContactGaugeTask(Cal2.DomainModel.CalibratorTask.CalibratorTaskInfo calTask, out Selbera.Comm.Devices.DPC2.DIInstrument instrument)
        {
            instrument = new Selbera.Comm.Devices.DPC2.DIPressureContactGauge()
            {
                Category = Selbera.Comm.Devices.DPC2.InstrumentCategory.PressureContactGauge
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);


            (instrument as Selbera.Comm.Devices.DPC2.DIPressureContactGauge).ScaleDivision =
                (double)calTask.UUT.UUTResolution.Value;

            //电接点压力计 设定额定值
            double elecCSetPoint;
            //电接点压力计 上限设定值
            double? elecCUperLimit;
            // Contact points are built only when contact testing is enabled. With it disabled, or
            // with another adjust type, the device receives an empty contact point array.
            List<Selbera.Comm.Devices.DPC2.DIElectricContactPoint> points = new List<Selbera.Comm.Devices.DPC2.DIElectricContactPoint>();
            Cal2.DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile profileEC = Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as Cal2.DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile;
            Cal2.DomainModel.ElectricContactPressureGaugeAdjustType adjustType = profileEC.ElectricContactAdjustType;
            // Set points and upper-limit set points are paired by index, so the upper-limit list
            // must be at least as long as the set-point list. Each contact range is mirrored
            // around its set point: a set point of 1.0 with an upper limit of 1.2 gives a lower
            // bound of 0.8.
            if (adjustType == Cal2.DomainModel.ElectricContactPressureGaugeAdjustType.TwoAdjustment && profileEC.EnableElectricContactPointTestItem)
            {
                for (int i = 0; i < profileEC.ElectricContactSetPoints.Count; i++)
                {
                    elecCSetPoint = profileEC.ElectricContactSetPoints[i].SetPoint;
                    elecCUperLimit = profileEC.ElectricContactUpperLimitSetPoints[i].SetPoint;
                    points.Add(new Selbera.Comm.Devices.DPC2.DIElectricContactPoint()
                                   {
                                       ContactValue = elecCSetPoint,
                                       ContactUpper = elecCUperLimit.Value,
                                       ContactLower = 2*elecCSetPoint - elecCUperLimit.Value

                                   });
                }
            }
            else if (adjustType == Cal2.DomainModel.ElectricContactPressureGaugeAdjustType.ThreeAdjustment && profileEC.EnableElectricContactPointTestItem)
            {
                for (int i = 0; i < profileEC.ElectricContactSetPoints.Count; i++)
                {
                    elecCSetPoint = profileEC.ElectricContactSetPoints[i].SetPoint;
                    elecCUperLimit = profileEC.ElectricContactUpperLimitSetPoints[i].SetPoint;
                    // Example with LRV 0, set point 0.2 and upper limit 1.5: the mirrored lower
                    // bound 2*0.2-1.5 = -1.1 falls below LRV, so it is clamped to 0.
                    if (points.Where(p => p.ContactValue == elecCSetPoint).FirstOrDefault() == null)
                    {
                        points.Add(new Selbera.Comm.Devices.DPC2.DIElectricContactPoint()
                        {
                            ContactValue = elecCSetPoint,
                            ContactUpper = elecCUperLimit.Value,
                            ContactLower = 2 * elecCSetPoint - elecCUperLimit.Value < calTask.UUT.InputSignalLRV.Value ? calTask.UUT.InputSignalLRV.Value : 2 * elecCSetPoint - elecCUperLimit.Value
                        });
                    }
                    // Continuing that example with URV 1.6, the upper-limit point 1.5 gets a
                    // mirrored upper bound 2*1.5-0.2 = 2.8, which is clamped to 1.6. Its lower
                    // bound is the set point 0.2.
                    if (points.Where(p => p.ContactValue == elecCUperLimit.Value).FirstOrDefault() == null)
                    {
                        points.Add(new Selbera.Comm.Devices.DPC2.DIElectricContactPoint()
                        {
                            ContactValue = elecCUperLimit.Value,
                            ContactUpper = 2 * elecCUperLimit.Value - elecCSetPoint > calTask.UUT.InputSignalURV.Value ? calTask.UUT.InputSignalURV.Value : 2 * elecCUperLimit.Value - elecCSetPoint,
                            ContactLower = elecCSetPoint
                        });
                    }
                }
            }

            (instrument as Selbera.Comm.Devices.DPC2.DIPressureContactGauge).ContactPoints = points.ToArray();

            // The unit looked up here supplies the coefficient used to scale the slew rate for
            // each contact setting.
            var unit = Cal2.MetrologyBase.Unit.GetUnit(calTask.UUT.InputSignalUnit);
            int len = GetMaxDecimalLength(profileEC.Points);
            List<Selbera.Comm.Devices.DPC2.DITPoint> pointsDT = new List<Selbera.Comm.Devices.DPC2.DITPoint>();
            List<Selbera.Comm.Devices.DPC2.DITContactTestSettings> pointsCT = new List<Selbera.Comm.Devices.DPC2.DITContactTestSettings>();
            foreach (Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo item in profileEC.Points)
            {
                pointsDT.Add(new Selbera.Comm.Devices.DPC2.DITPoint(item.SetPoint, len));
            }
            // Each contact setting copies its point's bounds. The slew rate is 0.1 divided by the
            // unit coefficient, parsed from its string form, so a coefficient of "1000" gives
            // 0.0001. When the unit is not found, the rate stays at 0.1.
            foreach (Selbera.Comm.Devices.DPC2.DIElectricContactPoint item in points)
            {
                pointsCT.Add(new Selbera.Comm.Devices.DPC2.DITContactTestSettings()
                { ContactPointLower = item.ContactLower, ContactPointUpper = item.ContactUpper, SlewRate = (unit == null ? 0.1 : (0.1 / double.Parse(unit.Coefficient))) });
            }
            // Apart from the enable flags and the contact setting list, the process settings match
            // the dial gauge's: the same stroke rule and the same fixed reading count, dwell time
            // and interval.
            instrument.TestInfo = new Selbera.Comm.Devices.DPC2.DITTestInfo()
            {
                IndicationEnable = profileEC.EnablePressureTestItem,
                ContactEnable = profileEC.EnableElectricContactPointTestItem,
                ProcessSetting = new Selbera.Comm.Devices.DPC2.DITDialGaugeProcessTestSettings()
                {
                    ReadoutFormat = Selbera.Comm.Devices.DPC2.ReadoutFormatType.Normal,
                    Repeats = (ushort)profileEC.Cycles,
                    ProcessMode = profileEC.DivisionMethod ==
                                  Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay ?
                                  Selbera.Comm.Devices.DPC2.DIStroke.One : Selbera.Comm.Devices.DPC2.DIStroke.Two
                    ,
                    TapEnable = profileEC.IsTapping,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TestPointList = pointsDT
                },
                ContactSettingList = pointsCT,
            };
        }
        #endregion
        #endregion
    }
}
