/*
 * Turns a CalibratorTaskInfo that describes a unit under test into the Selbera DPC task record the
 * calibrator device receives. It does this through CreateInfo, the only member declared in this
 * part of the FenvaRex class. The method first picks the device instrument type and fills the
 * fields every task shares. It then dispatches on the leading decimal digit of the UUT type id:
 * "1" for pressure, "3" for temperature, flow and totalizer types, "4" for process types. Each
 * branch fills ranges, units, digit counts, error limits, calibration points and special options,
 * mostly from the profile parsed out of the UUT's CalProfileData.
 */
namespace Cal2.Device.FenvaRex {
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.Device.Interfaces.Extends;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.Device.Interfaces.Temperatures;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.CalibratorTask;
    using Cal2.MetrologyBase;
    using Selbera.Comm.Data.DPC;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public partial class FenvaRex : MultimeterBase, 
        IPressureGauge, 
        ISolutionDevice, 
        Cal2.Device.Interfaces.Base.IDevice, 
        IDisposable, 
        IMultiChannelTemperatureCollector, 
        IGetDataAcquisitionChannelProfile, 
        ISetDataAcquisitionChannelProfile, 
        IReadingMultiChannelData, 
        IInnerColdJunctionCompensator, 
        ISharingDevice, 
        ICurrentCommutation, 
        IAutoMeasuringWire3RTD, 
        IDataAcquisitionRate, 
        IMultimeter, 
        IMultiSource, 
        IMultiZero, 
        I24VPower, 
        IHARTTransmitter, 
        IFieldbusTransmitter, 
        ICalibratorTask, 
        IMultimeterAccuracyInfo, 
        ICalibrationTaskCapability, 
        IPulse, 
        ITemperatureMultiSource {
        
        /// <summary>
        /// Builds taskInfo step by step and returns false as soon as a required piece is missing or
        /// unsupported. Paths that end in false are a null UUT for class 400, a profile that cannot
        /// be parsed, more than 11 pressure points, a vacuum output unit other than mA or V, and a
        /// switch profile or switch point of the wrong type. Every path that reaches the end
        /// returns true. The field values follow the case chosen by UUTTypeID, so two types with
        /// similar names can differ in digits, decimals and app numbers.
        /// </summary>
        public bool CreateInfo(CalibratorTaskInfo calibratorTaskInfo, out Selbera.Comm.Data.DPC.TaskCPPICalInfoStruct taskInfo) {
            // The out parameter is assigned before any check, so every false return still hands
            // the caller an instance. That instance is empty or partly filled, depending on where
            // the method stopped.
            taskInfo = new Selbera.Comm.Data.DPC.TaskCPPICalInfoStruct();
            // 处理压力型
            if (calibratorTaskInfo.UUTType.ClassID == 400) {
                // For class 400 a missing UUT ends the call here, before the instrument type or
                // any other field is written.
                if (calibratorTaskInfo.UUT == null) {
                    return false;
                }
                // Within class 400 the instrument type depends on both the type id and IsPro_TC,
                // so each case chooses between a TC and an RTD variant. An id not listed leaves
                // UUTType at its initial value, and the category switch below then matches nothing
                // for it.
                switch (calibratorTaskInfo.UUTType.UUTTypeID) {
                    // Only 400020 maps to the *_Calibrator variants, so the category switch below
                    // files it under ProcessTransmitter. The ids from 400010 to 400080 map to the
                    // plain variants, which fall into UnKnown.
                    case 400020: // TC
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC_Calibrator;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD_Calibrator;
                        }

                        break;
                    // The six cases 400010, 400040, 400050, 400060, 400070 and 400080 all map the
                    // same way. For example, 400050 with IsPro_TC true gives ADT22XA_Process_TC,
                    // and with IsPro_TC false gives ADT22XA_Process_RTD.
                    case 400010: // RTD
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD;
                        }

                        break;
                    case 400040: // RES
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD;
                        }

                        break;
                    case 400050: // 热电偶毫伏
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD;
                        }

                        break;
                    case 400060: // 毫秒级电阻
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD;
                        }

                        break;
                    case 400070: // 热电偶毫伏增强
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD;
                        }

                        break;
                    case 400080: // 电阻增强
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD;
                        }

                        break;
                    // Temperature switches get their own TempSwitch variants, which the category
                    // switch below turns into TemperatureSwitch whether the input is TC or RTD.
                    case 400030: // 温度开关
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TempSwitch_TC;
                        } else {
                            taskInfo.UUTType = Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TempSwitch_RTD;
                        }

                        break;
                }

            } else {
                // Every class other than 400 takes its instrument type from TASK_TYPE_DICTIONARY,
                // indexed by UUTTypeID. The class 400 switch above exists because there the type
                // also depends on IsPro_TC, which a lookup by id alone does not capture.
                taskInfo.UUTType = TASK_TYPE_DICTIONARY[calibratorTaskInfo.UUTType.UUTTypeID];
            }
            // 获取任务编号
            taskInfo.UUTID = this.GetTaskNo(calibratorTaskInfo.UUT);
            // 校准时间
            taskInfo.UpdateDateTime = DateTime.Now;
            // 设置任务状态为未开始
            taskInfo.TaskStatus = Selbera.Comm.Data.DPC.UUTTaskStatus.NotStarted;
            // 设置任务校准类型
            switch (taskInfo.UUTType) {
                // The category is derived from the instrument type chosen above, so this switch
                // must run after UUTType is set. An instrument type with no case here leaves
                // UUTAsCalCategory at its initial value.
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_PressureSwitch_Calibrator:
                    taskInfo.UUTAsCalCategory = Selbera.Comm.Data.DPC.ADT22XAsCalCategory.PressureSwitch;
                    break;

                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Pressure_Calculator:
                    taskInfo.UUTAsCalCategory = Selbera.Comm.Data.DPC.ADT22XAsCalCategory.PressureCalculator;
                    break;

                // The four temperature switch types, whether TC or RTD and whether or not they end
                // in _Calibrator, share one category.
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TempSwitch_RTD:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TempSwitch_TC:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TempSwitch_RTD_Calibrator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TempSwitch_TC_Calibrator:
                    taskInfo.UUTAsCalCategory = Selbera.Comm.Data.DPC.ADT22XAsCalCategory.TemperatureSwitch;
                    break;

                // Calibrator and indicator types that produce an analogue output are grouped as
                // ProcessTransmitter. This includes the two _Calibrator variants chosen for class
                // 400 id 400020.
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD_Calibrator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC_Calibrator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Pressure_Calibrator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Pressure_Indicator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_IV_Calibrator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Special_Calibrator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_MultiFunction_Calibrator:
                    taskInfo.UUTAsCalCategory = Selbera.Comm.Data.DPC.ADT22XAsCalCategory.ProcessTransmitter;
                    break;

                // The plain Process_RTD and Process_TC types picked for class 400 ids other than
                // 400020 and 400030 end up with the UnKnown category, as do the two indicator
                // types listed here.
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_RTD:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_TC:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Process_IV_Indicator:
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_Special_Indicator:
                    taskInfo.UUTAsCalCategory = Selbera.Comm.Data.DPC.ADT22XAsCalCategory.UnKnown;
                    break;

                // NumberMeter is the only instrument type with a category of its own name in this
                // switch besides the pressure switch and the pressure calculator.
                case Selbera.Comm.Data.DPC.InstrumentType.ADT22XA_NumberMeter:
                    taskInfo.UUTAsCalCategory = Selbera.Comm.Data.DPC.ADT22XAsCalCategory.NumberMeter;
                    break;
            }
            // 被校表名
            taskInfo.UUTName = calibratorTaskInfo.UUT.Name;
            // The test ch > 255 flags any character outside the single-byte range. For example,
            // "PT100-A" contains no such character, while a name containing CJK characters has at
            // least one.
            if (!string.IsNullOrEmpty(calibratorTaskInfo.UUT.Name)) {
                // 判断字符串内有没有中文
                if (!calibratorTaskInfo.UUT.Name.Any((ch) => ch > 255)) {
                    taskInfo.UUTName = calibratorTaskInfo.UUT.Name;
                }
            }
            // 客户名称
            if (calibratorTaskInfo.UUT.Customer != null) {
                // 判断字符串内有没有中文
                if (!calibratorTaskInfo.UUT.Customer.Name.Any((ch) => ch > 255)) {
                    // The customer name is copied only when every character is 255 or below;
                    // otherwise UUTCustomer keeps its initial value. Several temperature and
                    // process cases further down copy Customer.Name again without this character
                    // test.
                    taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                }
            }
            // 校准人员
            // 判断字符串内有没有中文
            if (!calibratorTaskInfo.UUT.Operator.Any((ch) => ch > 255)) {
                // The operator goes through the same character test as the customer name; a name
                // with any character above 255 leaves TaskOperator at its initial value.
                taskInfo.TaskOperator = calibratorTaskInfo.UUT.Operator;
            }
            // 校准温度
            taskInfo.TaskTemperature = 25;
            // 校准湿度
            taskInfo.TaskHumidity = 45;

            // 设置被校表的类型信息
            var uutTypeId = calibratorTaskInfo.UUTType.UUTTypeID;
            #region 处理压力型任务

            // The three regions are separate ifs keyed on the first character of the id's decimal
            // text, so at most one runs per call. For example, "100300" and the seven-digit
            // "1001100" both start with "1" and enter here. An id starting with another digit,
            // such as 2, skips all three regions and returns true with only the common fields.
            if (uutTypeId.ToString().StartsWith("1")) {
                // 上下限：AI 和 AO 是相同的
                taskInfo.UUTInputMin = taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                // Both limits are read through .Value, so every pressure UUT must carry
                // InputSignalLRV and InputSignalURV. An empty nullable throws
                // InvalidOperationException here rather than producing a false return. The output
                // limits start as copies of the input limits, and the vacuum and pointer cases
                // replace them further down.
                taskInfo.UUTInputMax = taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                // 单位：AI 和 AO 是相同的
                string unit;
                // The chained assignment gives input and output the same unit text. The vacuum and
                // pointer types later overwrite UUTOutputUnit with the UUT's OutputSignalUnit.
                taskInfo.UUTInputUnit = unit = calibratorTaskInfo.UUT.InputSignalUnit;
                taskInfo.UUTOutputUnit = unit;
                // 位数定义：
                var dataBits = 0;
                // These locals collect the digit counts for each type. They are copied to taskInfo
                // inside each case, so an id outside the listed cases leaves every digit field on
                // taskInfo untouched.
                var dataDecimals = 0;
                var outputBits = 0;
                var outputDecimals = 0;

                switch (calibratorTaskInfo.UUTType.UUTTypeID) {
                    // 压力型
                    case 100100: // 压力
                    case 100110: // 智能压力
                    case 100200: // 压力变送器
                    case 100400: // 压力开关
                        // 设置位数
                        GetDataBitsAndDecimals(All_PRESSURE_ITEM, calibratorTaskInfo.UUT.InputSignalUnit,
                            out dataBits,
                            out dataDecimals);
                        // output 设置为跟 input 相同的位数
                        outputBits = dataBits;
                        // For these four types the output copies the input counts. For example, a
                        // lookup that yields 6 digits with 3 decimals gives 6 and 3 on both sides.
                        outputDecimals = dataDecimals;

                        // These four types and the vacuum type share the input app number
                        // 0x03000000. For these four, the output app number is set by the error
                        // switch below.
                        taskInfo.UUTInputAppNumber = 0x03000000;
                        taskInfo.UUTInputDecimals = dataDecimals;
                        taskInfo.UUTInputDataBits = dataBits;
                        taskInfo.UUTOutputDecimals = outputDecimals;
                        taskInfo.UUTOutputDataBits = outputBits;
                        break;

                    // The vacuum type takes its input digits from the pressure unit lookup like
                    // the others. Its output digits are fixed at 6 with 4 decimals, and its output
                    // app number and limits are filled after the profile is read.
                    case 100300: // 压力真空
                        // 设置位数
                        GetDataBitsAndDecimals(All_PRESSURE_ITEM, calibratorTaskInfo.UUT.InputSignalUnit,
                            out dataBits,
                            out dataDecimals);


                        // The fixed 6 and 4 are written to the output side for the vacuum type;
                        // only the input side depends on the pressure unit.
                        outputBits = 6;
                        outputDecimals = 4;

                        taskInfo.UUTInputAppNumber = 0x03000000;
                        taskInfo.UUTInputDecimals = dataDecimals;
                        taskInfo.UUTInputDataBits = dataBits;
                        taskInfo.UUTOutputDecimals = outputDecimals;
                        taskInfo.UUTOutputDataBits = outputBits;
                        break;
                    // For the pointer gauge the roles swap. The pressure lookup runs on
                    // OutputSignalUnit and its result goes to the output fields, while the input
                    // side gets the fixed 6 digits and 4 decimals.
                    case 1001100: // 压力指针
                        // 设置位数
                        outputBits = 6;
                        outputDecimals = 4;

                        // 设置位数
                        GetDataBitsAndDecimals(All_PRESSURE_ITEM, calibratorTaskInfo.UUT.OutputSignalUnit,
                            out dataBits,
                            out dataDecimals);
                        // The error switch below has no output app number assignment for 1001100,
                        // so this 0x03000000 stays the final output app number for the pointer
                        // gauge.
                        taskInfo.UUTOutputAppNumber = 0x03000000;

                        // 上下限：AO是输入点
                        taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        // These output limits replace the copies of the input limits made at the
                        // start of the region, so both output nullables must hold values for this
                        // type.
                        taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        taskInfo.UUTOutputUnit = calibratorTaskInfo.UUT.OutputSignalUnit;
                        // 位数为AO输入点位数
                        taskInfo.UUTOutputDecimals = dataDecimals;
                        taskInfo.UUTOutputDataBits = dataBits;

                        // The local names are crossed here: outputBits and outputDecimals (6 and
                        // 4) feed the input fields, while dataBits and dataDecimals from the
                        // lookup feed the output fields set just above.
                        taskInfo.UUTInputAppNumber = 0x00050000;
                        taskInfo.UUTInputDecimals = outputDecimals;
                        taskInfo.UUTInputDataBits = outputBits;
                        break;
                }

                // LINEST and a reading error of 0 are the defaults for every pressure type. The
                // vacuum case replaces the transfer function, and a segmented transmitter replaces
                // UUTRDError.
                taskInfo.UUTTransferFunc = Selbera.Comm.Data.DPC.TransferFunction.LINEST;
                taskInfo.UUTRDError = 0;
                // 误差：根据类型不同
                switch (calibratorTaskInfo.UUTType.UUTTypeID) {
                    // General and smart pressure gauges share one error setup: output app number
                    // 0x05000000, full-scale error from ToleranceFullSpan, and FSPercent 100.
                    case 100100: // 一般压力
                    case 100110: // 智能压力
                        taskInfo.UUTOutputAppNumber = 0x05000000;
                        // A missing ToleranceFullSpan becomes NaN through the null-coalescing
                        // operator instead of throwing. For example, null gives float.NaN and 0.25
                        // gives 0.25f. The error decimals come from GetDataDecimals applied to the
                        // same value's text form.
                        taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceFullSpan ?? double.NaN);
                        taskInfo.UUTErrorDecimals = GetDataDecimals(calibratorTaskInfo.UUT.ToleranceFullSpan.ToString());
                        taskInfo.UUTFSPercent = 100;
                        break;
                    // The transmitter starts with the whole-span error like the gauges. With
                    // segmented accuracy it then replaces the full-scale percentage and the error
                    // values with figures from the segments.
                    case 100200: // 变送器
                        taskInfo.UUTOutputAppNumber = 0x05000000;
                        taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceFullSpan ?? double.NaN);
                        taskInfo.UUTErrorDecimals = GetDataDecimals(calibratorTaskInfo.UUT.ToleranceFullSpan.ToString());
                        // 如果是分段准确度，取第一段的RangeMin和最后一段的PercentReading
                        if (calibratorTaskInfo.UUT.SegmentAccuracy != null && calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems != null
                            && calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems.Count > 0
                            && calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems.FirstOrDefault() != null) {
                            // The loop keeps the segment with the smallest RangeMin as
                            // firstSegment and the segment with the largest RangeMax as
                            // lastSegment, whatever order the list is in. For example, segments
                            // [20..100] and [0..20] give firstSegment [0..20] and lastSegment
                            // [20..100].
                            SegmentAccuracyItem firstSegment = null;
                            SegmentAccuracyItem lastSegment = null;
                            foreach (var segmentAccuracyItem in calibratorTaskInfo.UUT.SegmentAccuracy.AccuracyItems) {
                                if (firstSegment == null
                                    || firstSegment.RangeMin > segmentAccuracyItem.RangeMin) {
                                    firstSegment = segmentAccuracyItem;
                                }

                                // The comparisons are strict, so on a tie the earliest segment in
                                // the list wins. Two segments with the same RangeMax leave
                                // lastSegment at the first of them.
                                if (lastSegment == null || lastSegment.RangeMax < segmentAccuracyItem.RangeMax) {
                                    lastSegment = segmentAccuracyItem;
                                }
                            }

                            double percent = firstSegment.RangeMax - firstSegment.RangeMin;
                            // The span of the lowest segment is expressed as a percentage of the
                            // input range, and Abs removes the sign of LRV minus URV. Example:
                            // segment 0..20 with input 0..100 gives |20 / (0 − 100) × 100| = 20.
                            // Equal LRV and URV divide by zero in double arithmetic, which yields
                            // an infinity or NaN rather than an exception.
                            taskInfo.UUTFSPercent = (float)Math.Abs(percent / (calibratorTaskInfo.UUT.InputSignalLRV.Value - calibratorTaskInfo.UUT.InputSignalURV.Value) * 100);
                            // The full-scale error comes from the lowest segment and the reading
                            // error from the highest. With a single segment, both come from that
                            // one item.
                            taskInfo.UUTFSError = (float)firstSegment.PercentRange;
                            taskInfo.UUTRDError = (float)lastSegment.PercentReading;
                        } else {
                            // Without usable segments the whole span counts, so FSPercent is 100
                            // and the tolerance set just above stays in force.
                            taskInfo.UUTFSPercent = 100;
                        }

                        break;
                    case 100300: // 压力真空
                        taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceFullSpan ?? double.NaN);
                        taskInfo.UUTErrorDecimals = GetDataDecimals(calibratorTaskInfo.UUT.ToleranceFullSpan.ToString());
                        taskInfo.UUTFSPercent = 100;
                        // The vacuum type is the only pressure type that replaces LINEST, using
                        // the UUT's TransferFunctionObject through GetTransferFunction. Its output
                        // app number is not set here but after the profile is read, from the
                        // output unit.
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);
                        break;
                    case 100400: // 压力开关
                        taskInfo.UUTOutputAppNumber = 0x00;
                        taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceFullSpan ?? double.NaN);
                        taskInfo.UUTErrorDecimals = GetDataDecimals(calibratorTaskInfo.UUT.ToleranceFullSpan.ToString());
                        // Pressure switches get output app number 0x00 and FSPercent 0, unlike the
                        // 100 used by the analogue types. Their trip behaviour travels in the
                        // switch options built further down.
                        taskInfo.UUTFSPercent = 0;
                        break;
                    // The pointer gauge keeps the app numbers set in the digit switch and receives
                    // only the whole-span error fields here.
                    case 1001100: // 压力指针
                        taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceFullSpan ?? double.NaN);
                        taskInfo.UUTErrorDecimals = GetDataDecimals(calibratorTaskInfo.UUT.ToleranceFullSpan.ToString());
                        taskInfo.UUTFSPercent = 100;
                        break;
                }

                // 校准点
                var calibrationProfileBase =
                    CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT.CalProfileData);
                // The profile is parsed from the UUT's stored CalProfileData. If it cannot be
                // obtained the method returns false, leaving taskInfo with the fields already
                // filled above.
                if (calibrationProfileBase == null) {
                    return false;
                }
                // 如果校准点超过11个，则返回失败
                if (calibrationProfileBase.Points.Count > 11) {
                    // Up to 11 points are accepted and 12 or more end the call. The count covers
                    // every profile point, so it runs before the pressure switch case trims its
                    // list to a single point.
                    return false;
                }

                // For pressure the point count is taken from Points.Count, so it always equals the
                // length of the list built next. The temperature cases use SetPointNumber instead.
                taskInfo.TaskCalPoints = calibrationProfileBase.Points.Count;
                // The set points keep their profile order and are narrowed from double to float
                // one by one. For example, 0, 12.5 and 25 become 0f, 12.5f and 25f.
                var calibrationPointList = calibrationProfileBase.Points
                    .Select(p => p.SetPoint).ToList();
                var taskCalPointList = new List<float>();
                for (var i = 0; i < calibrationPointList.Count; i++) {
                    taskCalPointList.Add((float)calibrationPointList[i]);
                }

                // This list is the one sent for every pressure type except the switch, which
                // replaces it with its single switch point.
                taskInfo.TaskCalPointList = taskCalPointList;

                // 特殊工效值：压力和压力真空没有
                var taskParameter =
                    new Selbera.Comm.Data.DPC.SpecialParameter();
                // 特殊选项值：压力作为控制输出（压力开关和压力变送器）必须根据校准点数量配置特殊选项字段值
                var taskOption = new Selbera.Comm.Data.DPC.SpecialSwitchOption();
                // taskParameter stays empty for every pressure type. taskOption gains content only
                // for 100300 (HART process value) and 100400 (switch options). Both are still
                // attached after this switch for all pressure ids, including those with no case
                // here.
                switch (calibratorTaskInfo.UUTType.UUTTypeID) {
                    case 100300:
                        // 补充输出信息
                        taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        taskInfo.UUTOutputUnit = calibratorTaskInfo.UUT.OutputSignalUnit;
                        // The unit comparison ignores case through ToUpper. "mA", "MA" and "ma"
                        // select 0x40000, "V" or "v" selects 0x60000, and any other text such as
                        // "kPa" returns false.
                        if (calibratorTaskInfo.UUT.OutputSignalUnit.ToUpper().Equals("MA")) {
                            taskInfo.UUTOutputAppNumber = 0x40000;
                        } else if (calibratorTaskInfo.UUT.OutputSignalUnit.ToUpper().Equals("V")) {
                            taskInfo.UUTOutputAppNumber = 0x60000;
                        } else {
                            return false;
                        }
                        // 补充HART气动信息
                        if (calibratorTaskInfo.UUT.UUTSubType != null && calibratorTaskInfo.UUT.UUTSubType.UUTTypeID ==
                            10030020) {
                            // Only the subtype id 10030020 adds HART details. A profile that is
                            // not a PressureTransmitterCalibrationProfile still gets a HART app
                            // number, but with the process value marked UnKnown.
                            var transmitter = calibrationProfileBase as PressureTransmitterCalibrationProfile;
                            if (transmitter == null) {
                                // The fallback for a non-transmitter profile pairs
                                // HARTProcess.UnKnown with the fixed output app number 0x04030000.
                                taskOption.HartProcessValue = Selbera.Comm.Data.DPC.HARTProcess.UnKnown;
                                taskInfo.UUTOutputAppNumber = 0x04030000;
                            } else {
                                // With a transmitter profile, both the HART process value and the
                                // output app number come from SelectedHART, replacing the mA or V
                                // number chosen above. The unit test has already run by then, so a
                                // unit other than mA or V fails even for HART.
                                taskOption.HartProcessValue = GetHARTXmitVType(transmitter.SelectedHART);
                                taskInfo.UUTOutputAppNumber = GetHartAppNumber(transmitter.SelectedHART);
                            }
                        }

                        break;
                    case 100400:
                        // 压力开关特殊设置
                        var switchProfile = calibrationProfileBase as PressureSwitchCalibrationProfile;
                        // A pressure switch needs a PressureSwitchCalibrationProfile. Any other
                        // profile type returns false, since the switch settings below read its
                        // Range.
                        if (switchProfile == null) {
                            return false;
                        }
                        // Only the first profile point is used, and it must be a
                        // SwitchCalibrationPointInfo. An empty list or another point type gives
                        // null and a false return.
                        var switchPoint =
                            switchProfile.Points.FirstOrDefault() as SwitchCalibrationPointInfo;
                        if (switchPoint == null) {
                            return false;
                        }
                        // The switch replaces the point list and count built earlier with its
                        // single set point. For example, a profile with 3 points still sends
                        // TaskCalPoints 1 and the first set point only.
                        var taskCalpointlist = new List<float>();
                        taskCalpointlist.Add((float)switchPoint.SetPoint);
                        taskInfo.TaskCalPointList = taskCalpointlist;
                        taskInfo.TaskCalPoints = 1;
                        var taskSwitchOption =
                            new Selbera.Comm.Data.DPC.SwitchOptions();
                        // The range is the absolute pressure difference between the profile's Up
                        // and Down limits. For example, Up 1.0 and Down 0.2 give 0.8, whichever of
                        // the two is larger.
                        var range = Math.Abs(switchProfile.Range.Up.P - switchProfile.Range.Down.P);
                        var assetsInfo = new PressureSwitchInfo();
                        assetsInfo.ParseUUT(calibratorTaskInfo.UUT);
                        // The set state is always Closed_HighPressure for a pressure switch. The
                        // trip type is converted from the point's Type by
                        // GetPressureSwitchActionType.
                        taskSwitchOption.SwitchSetState = Selbera.Comm.Data.DPC.SwitchState.Closed_HighPressure;
                        taskSwitchOption.SwitchTripType = this.GetPressureSwitchActionType(switchPoint.Type);

                        // With verification-level tolerance the dead band is derived from the
                        // range. A Regulate dead band allows 10 to 30 percent of it, and otherwise
                        // 0 to 10 percent. For example, a range of 0.8 gives 0.08..0.24, or
                        // 0..0.08.
                        if (calibratorTaskInfo.UUT.SelectedToleranceType == AccuracyType.VerificationLevel) {
                            if (calibratorTaskInfo.UUT.SwitchDeadbandRegulateType ==
                                RegulateType.Regulate) {
                                taskSwitchOption.SwitchDeadbandMin = (float)(range * 0.1);
                                taskSwitchOption.SwitchDeadbandMax = (float)(range * 0.3);
                            } else {
                                taskSwitchOption.SwitchDeadbandMin = 0;
                                taskSwitchOption.SwitchDeadbandMax = (float)(range * 0.1);
                            }
                        } else {
                            // Any other tolerance type sends the dead band limits stored on the
                            // switch point itself.
                            taskSwitchOption.SwitchDeadbandMin = (float)switchPoint.DeadBandMin;
                            taskSwitchOption.SwitchDeadbandMax = (float)switchPoint.DeadBandMax;
                        }

                        taskOption.Special_SwitchOpt = taskSwitchOption;

                        break;
                }

                // Both objects are attached for every pressure type, so the device always receives
                // a parameter and an option record, even when they are freshly constructed and
                // empty.
                taskInfo.TaskSpecialParameter = taskParameter;
                taskInfo.TaskSpecialOption = taskOption;
            }

            #endregion 处理压力型任务

            #region 处理温度型任务

            // Each temperature case parses the profile again on its own. Variables such as
            // calibrationProfileBase, calibrationPointList, taskCalPointList, outputDecimals,
            // taskOption and taskSwitchOption are declared in one switch section and reassigned in
            // later ones, because C# switch sections share one scope. Moving or renaming a
            // declaration changes every later case that uses it.
            if (uutTypeId.ToString().StartsWith("3")) {
                // 公用参数
                switch (calibratorTaskInfo.UUTType.UUTTypeID) {
                    // Temperature transmitter: RTD input in temperature units, electrical output,
                    // customer name copied without the character test, and a transfer function
                    // from the UUT.
                    case 300020: // 温度变送器
                        if (calibratorTaskInfo.UUT.Customer != null) {
                            taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                        }

                        var rtdType = calibratorTaskInfo.UUT.InputRTDSignalObject;
                        // The input app number is the RTD signal's ADT31XItemAppNumber, converted
                        // to int.
                        taskInfo.UUTInputAppNumber = (int)calibratorTaskInfo.UUT.InputRTDSignalObject.ADT31XItemAppNumber;
                        // Each limit is written only when present, so a missing LRV or URV leaves
                        // both the input and output field at its initial value. The output copy is
                        // replaced further down when the UUT carries its own output limits.
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        // The input unit is the display text of the temperature unit, with fixed 6
                        // digits and 2 decimals. The output uses 6 digits, with decimals taken
                        // from the resolution.
                        var temptype = calibratorTaskInfo.UUT.TemperatureUnitObject;
                        taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.TemperatureUnitObject.Display;
                        taskInfo.UUTInputDecimals = 2;
                        taskInfo.UUTInputDataBits = 6;
                        taskInfo.UUTOutputDataBits = 6;
                        // The output decimals default to 4 and are replaced by the number of
                        // characters after the '.' in the resolution text when that count is below
                        // the 6 output digits. Example: "0.001" has length 5 and the dot at index
                        // 1, so 5 − 1 − 1 = 3 decimals. "0.000001" gives 6, which is not below 6,
                        // so 4 stays. A value without a dot keeps 4.
                        var outputDecimals = 4;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals = decimalsNum;
                                }
                            }
                        }

                        taskInfo.UUTOutputDecimals = outputDecimals;
                        // The output unit is matched by exact, case-sensitive name against
                        // ElectricSignalUnit.GetProUnits(). With no match, both the output app
                        // number and the output unit keep their initial values.
                        var electricUnits = ElectricSignalUnit.GetProUnits();
                        var outputElectricSignalUnit =
                            electricUnits.FirstOrDefault(t => t.Name ==
                                                              calibratorTaskInfo.UUT.OutputSignalUnit);
                        if (outputElectricSignalUnit != null) {
                            taskInfo.UUTOutputAppNumber = outputElectricSignalUnit.ADT31XItemAppNumber;
                            taskInfo.UUTOutputUnit = outputElectricSignalUnit.Name;
                        }

                        // When the UUT carries explicit output limits they overwrite the copies of
                        // the input limits. A missing one leaves that side equal to the input
                        // limit copied earlier.
                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        }

                        // The span tolerance is sent unchanged as the full-scale error, with 1
                        // error decimal and FSPercent 100. A missing tolerance leaves UUTFSError
                        // at its initial value.
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        var point_step =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        // A profile that cannot be parsed returns false after the ranges and units
                        // are already written.
                        if (point_step == null) {
                            return false;
                        }

                        // The count comes from the profile's SetPointNumber, while the list below
                        // is built from its Points collection.
                        taskInfo.TaskCalPoints = point_step.SetPointNumber;
                        var point_step_list = point_step.Points
                            .Select(p => p.SetPoint).ToList();
                        var task_point_step_list = new List<float>();
                        for (var i = 0; i < point_step_list.Count; i++) {
                            task_point_step_list.Add((float)point_step_list[i]);
                        }

                        taskInfo.TaskCalPointList = task_point_step_list;
                        // LINQ Min and Max throw InvalidOperationException on an empty list, so
                        // this path needs at least one profile point. For points 0, 50 and 100
                        // they give 0 and 100.
                        taskInfo.TaskCalPointMin = task_point_step_list.Min();
                        taskInfo.TaskCalPointMax = task_point_step_list.Max();
                        // The transfer function is taken from the UUT's TransferFunctionObject
                        // rather than left at its initial value.
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);
                        break;

                    // Temperature indicator: RTD input shown back as a temperature, with the same
                    // unit, limits and decimals on both sides, and output app number 0x05000000.
                    case 300010: // 温度实际（只有表才进这个分支）

                        // As for the transmitter, the RTD signal supplies the input app number.
                        taskInfo.UUTInputAppNumber = (int)calibratorTaskInfo.UUT.InputRTDSignalObject.ADT31XItemAppNumber;
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        // 如果是普通型，数据位数设置为5，数据精度设置对应分辨率相同
                        taskInfo.UUTInputDataBits = taskInfo.UUTOutputDataBits = 5;

                        // The decimals default to 2. The resolution can replace them only with
                        // fewer than the 5 data digits. Example: "0.01" gives 2, "0.1" gives 1,
                        // and "0.00001" gives 5, which is not below 5, so the default of 2 stays.
                        var outputDecimals1 = 2;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals1 = decimalsNum;
                                }
                            }
                        }

                        // Input and output share the same decimal count for this indicator, unlike
                        // the transmitter, where only the output follows the resolution.
                        taskInfo.UUTInputDecimals = taskInfo.UUTOutputDecimals = outputDecimals1;

                        taskInfo.UUTOutputUnit = taskInfo.UUTInputUnit =
                            calibratorTaskInfo.UUT.TemperatureUnitObject.Display;
                        // The output app number is fixed at 0x05000000, the same constant the
                        // pressure gauges use for their output.
                        taskInfo.UUTOutputAppNumber = 0x05000000;
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceSpan.Value);
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        var calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        // Like the transmitter, the count is SetPointNumber, while the list and
                        // its Min and Max come from Points.
                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;

                        var calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        var taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();
                        break;

                    // Temperature switch: reuses outputDecimals and the list variables declared in
                    // earlier cases. The error is a percentage of the span, the point range comes
                    // from the limits, and the switch options come from the first profile point.
                    case 300030: // 温度开关

                        taskInfo.UUTInputAppNumber = (int)calibratorTaskInfo.UUT.InputRTDSignalObject.ADT31XItemAppNumber;
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        // Both sides use 6 digits, and the decimals below default to 2 unless the
                        // resolution gives fewer than 6.
                        taskInfo.UUTInputDataBits = taskInfo.UUTOutputDataBits = 6;
                        outputDecimals = 2;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals = decimalsNum;
                                }
                            }
                        }

                        taskInfo.UUTInputDecimals = taskInfo.UUTOutputDecimals = outputDecimals;

                        taskInfo.UUTOutputUnit = taskInfo.UUTInputUnit =
                            calibratorTaskInfo.UUT.TemperatureUnitObject.Display;
                        // The output app number is 0x00, the same value used for pressure
                        // switches, with FSPercent 0 set below.
                        taskInfo.UUTOutputAppNumber = 0x00;
                        // The tolerance is treated as a percentage of the output span. Example:
                        // tolerance 1 with limits 0 and 200 gives 1 × |0 − 200| / 100 = 2. The
                        // output limits here are still the copies of the input limits.
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceSpan.Value *
                                Math.Abs(taskInfo.UUTOutputMin - taskInfo.UUTOutputMax) / 100);
                        }

                        taskInfo.UUTErrorDecimals = 2;
                        taskInfo.UUTFSPercent = 0;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;

                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        // The point range sent is UUTOutputMin and UUTInputMax rather than the Min
                        // and Max of the list. Because the output limits copy the input limits in
                        // this case, both equal the input LRV and URV when those were present.
                        taskInfo.TaskCalPointMin = taskInfo.UUTOutputMin;
                        taskInfo.TaskCalPointMax = taskInfo.UUTInputMax;
                        #region 温度开关特殊设置
                        // The HART process value is set to a freshly constructed HARTProcess,
                        // which is its default value.
                        var taskOption =
                            new Selbera.Comm.Data.DPC.SpecialSwitchOption();
                        var hartProcess = new Selbera.Comm.Data.DPC.HARTProcess();
                        taskOption.HartProcessValue = hartProcess;

                        // The profile is cast to PressureCalibrationProfile and its first point to
                        // Pro_SwitchCalibrationPointInfo, and both are then used directly. The
                        // profile must therefore hold at least one point of that type.
                        var pressureProfile = calibrationProfileBase as PressureCalibrationProfile;
                        var point_step_list1 = pressureProfile.Points[0] as Pro_SwitchCalibrationPointInfo;

                        var taskSwitchOption = new Selbera.Comm.Data.DPC.SwitchOptions();

                        taskSwitchOption.SwitchDeadbandMax = (float)point_step_list1.DeadBandMax;
                        taskSwitchOption.SwitchDeadbandMin = (float)point_step_list1.DeadBandMin;
                        // A High set-point type maps to a Rise trip, and every other type maps to
                        // Down.
                        taskSwitchOption.SwitchTripType = point_step_list1.Type ==
                            Cal2.DomainModel.PressureSwitchSetPointControlType.High
                            ? Selbera.Comm.Data.DPC.SwitchTripType.Rise
                            : Selbera.Comm.Data.DPC.SwitchTripType.Down;

                        // AlwaysOpen maps to Opened_HighPressure, and every other switch state
                        // maps to Closed_HighPressure.
                        taskSwitchOption.SwitchSetState =
                            point_step_list1.SwitchState.Equals(Cal2.DomainModel.Calibration.CalibrationPoint
                                .SwitchSettingState.AlwaysOpen)
                                ? Selbera.Comm.Data.DPC.SwitchState.Opened_HighPressure
                                : Selbera.Comm.Data.DPC.SwitchState.Closed_HighPressure;

                        taskOption.Special_SwitchOpt = taskSwitchOption;
                        #endregion

                        // The switch option record is attached here. No special parameter is set
                        // for this case, so TaskSpecialParameter keeps its initial value.
                        taskInfo.TaskSpecialOption = taskOption;
                        break;

                    // Process temperature indicator: TC input, fixed 5 digits with 1 decimal on
                    // both sides, and cold-junction settings when the profile supports them.
                    case 310010: // 过程温度

                        // A TC app number of 0 is skipped, leaving UUTInputAppNumber at its
                        // initial value rather than writing 0 over it.
                        if (calibratorTaskInfo.UUT.InputTCSignalObject.ADT31XItemAppNumber != 0) {
                            taskInfo.UUTInputAppNumber = (int)calibratorTaskInfo.UUT.InputTCSignalObject.ADT31XItemAppNumber;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        taskInfo.UUTInputDataBits = taskInfo.UUTOutputDataBits = 5;

                        taskInfo.UUTInputDecimals = taskInfo.UUTOutputDecimals = 1;

                        // Only the input unit is set in this case. The output unit and output app
                        // number keep their initial values.
                        taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.TemperatureUnitObject.Display;
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceSpan.Value);
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;

                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();

                        // Cold-junction data is added only when the profile implements
                        // ITC_Compensate. Inner mode sends CJC_INNER with value 0, and any other
                        // mode sends CJC_CUSTOM with the profile's CJCValue. The flow fields are
                        // filled with empty and zero values.
                        if (calibrationProfileBase is ITC_Compensate) {
                            Selbera.Comm.Data.DPC.SpecialParameter taskTempProcessOption =
                                new Selbera.Comm.Data.DPC.SpecialParameter {
                                    Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                        FlowCustomUnit = string.Empty,
                                        FlowK = 0,
                                        FlowPulse = 0
                                    },
                                    Special_ThermoParam = new Selbera.Comm.Data.DPC.ThermoParameter {
                                        TCCJC_Mode = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? CJCModeEnum.CJC_INNER : CJCModeEnum.CJC_CUSTOM,
                                        TCCJC_Value = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? 0 : (calibrationProfileBase as ITC_Compensate).CJCValue
                                    }
                                };
                            // The thermocouple parameter is attached only inside the
                            // ITC_Compensate test, so other profiles leave TaskSpecialParameter at
                            // its initial value.
                            taskInfo.TaskSpecialParameter = taskTempProcessOption;
                        }

                        break;

                    // Process temperature switch: the same structure as the temperature switch,
                    // but with TC input, 5 digits, 1 decimal on both sides, error decimals 1, and
                    // the cold-junction parameter as well.
                    case 310030: // 过程温度开关

                        taskInfo.UUTInputAppNumber = (int)calibratorTaskInfo.UUT.InputTCSignalObject.ADT31XItemAppNumber;
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        // The 5 digits and 1 decimal are fixed here; the resolution is not
                        // consulted for this switch.
                        taskInfo.UUTInputDataBits = taskInfo.UUTOutputDataBits = 5;
                        outputDecimals = 1;
                        taskInfo.UUTInputDecimals = taskInfo.UUTOutputDecimals = outputDecimals;

                        taskInfo.UUTOutputUnit = taskInfo.UUTInputUnit =
                            calibratorTaskInfo.UUT.TemperatureUnitObject.Display;
                        taskInfo.UUTOutputAppNumber = 0x00;
                        // Same span-percentage error as the other switch. Example: tolerance 0.5
                        // with limits −50 and 150 gives 0.5 × 200 / 100 = 1.
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceSpan.Value *
                                Math.Abs(taskInfo.UUTOutputMin - taskInfo.UUTOutputMax) / 100);
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 0;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;

                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        // As in the RTD switch, the point range comes from the limits: the low end
                        // from UUTOutputMin and the high end from UUTInputMax.
                        taskInfo.TaskCalPointMin = taskInfo.UUTOutputMin;
                        taskInfo.TaskCalPointMax = taskInfo.UUTInputMax;
                        #region 温度开关特殊设置
                        // The switch options are built exactly as for the RTD temperature switch,
                        // reusing the variables declared in that case.
                        taskOption =
                            new Selbera.Comm.Data.DPC.SpecialSwitchOption();
                        hartProcess = new Selbera.Comm.Data.DPC.HARTProcess();
                        taskOption.HartProcessValue = hartProcess;

                        pressureProfile = calibrationProfileBase as PressureCalibrationProfile;
                        point_step_list1 = pressureProfile.Points[0] as Pro_SwitchCalibrationPointInfo;

                        taskSwitchOption = new Selbera.Comm.Data.DPC.SwitchOptions();

                        taskSwitchOption.SwitchDeadbandMax = (float)point_step_list1.DeadBandMax;
                        taskSwitchOption.SwitchDeadbandMin = (float)point_step_list1.DeadBandMin;

                        taskSwitchOption.SwitchTripType = point_step_list1.Type ==
                            Cal2.DomainModel.PressureSwitchSetPointControlType.High
                            ? Selbera.Comm.Data.DPC.SwitchTripType.Rise
                            : Selbera.Comm.Data.DPC.SwitchTripType.Down;

                        taskSwitchOption.SwitchSetState =
                            point_step_list1.SwitchState.Equals(Cal2.DomainModel.Calibration.CalibrationPoint
                                .SwitchSettingState.AlwaysOpen)
                                ? Selbera.Comm.Data.DPC.SwitchState.Opened_HighPressure
                                : Selbera.Comm.Data.DPC.SwitchState.Closed_HighPressure;

                        taskOption.Special_SwitchOpt = taskSwitchOption;
                        #endregion
                        taskInfo.TaskSpecialOption = taskOption;

                        // This case sets both TaskSpecialOption and, when the profile implements
                        // ITC_Compensate, TaskSpecialParameter. The two are independent fields.
                        if (calibrationProfileBase is ITC_Compensate) {
                            Selbera.Comm.Data.DPC.SpecialParameter taskTempProcessOption =
                                new Selbera.Comm.Data.DPC.SpecialParameter {
                                    Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                        FlowCustomUnit = string.Empty,
                                        FlowK = 0,
                                        FlowPulse = 0
                                    },
                                    Special_ThermoParam = new Selbera.Comm.Data.DPC.ThermoParameter {
                                        TCCJC_Mode = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? CJCModeEnum.CJC_INNER : CJCModeEnum.CJC_CUSTOM,
                                        TCCJC_Value = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? 0 : (calibrationProfileBase as ITC_Compensate).CJCValue
                                    }
                                };
                            taskInfo.TaskSpecialParameter = taskTempProcessOption;
                        }

                        break;

                    // TC transmitter for process temperature: TC input app number, temperature
                    // unit on the input, electrical output matched by name, and cold-junction
                    // settings when available.
                    case 310020:

                        if (calibratorTaskInfo.UUT.Customer != null) {
                            taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                        }
                        rtdType = calibratorTaskInfo.UUT.InputRTDSignalObject;
                        // The input app number comes from the TC signal object; the RTD object
                        // read just above is not used for it.
                        taskInfo.UUTInputAppNumber = (int)calibratorTaskInfo.UUT.InputTCSignalObject.ADT31XItemAppNumber;
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        // The input uses 5 digits with 1 decimal. The output uses 6 digits with a
                        // fixed 4 decimals, since this case does not consult the resolution.
                        taskInfo.UUTInputDecimals = 1;
                        taskInfo.UUTInputDataBits = 5;
                        taskInfo.UUTOutputDataBits = 6;
                        outputDecimals = 4;
                        taskInfo.UUTOutputDecimals = outputDecimals;
                        electricUnits = ElectricSignalUnit.GetProUnits();
                        outputElectricSignalUnit =
                            electricUnits.FirstOrDefault(t => t.Name ==
                                                              calibratorTaskInfo.UUT.OutputSignalUnit);
                        if (outputElectricSignalUnit != null) {
                            taskInfo.UUTOutputAppNumber = outputElectricSignalUnit.ADT31XItemAppNumber;
                            taskInfo.UUTOutputUnit = outputElectricSignalUnit.Name;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        }

                        temptype = calibratorTaskInfo.UUT.TemperatureUnitObject;
                        taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.TemperatureUnitObject.Display;
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;
                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();

                        // This initializer sets FlowCustomUnit and FlowK but not FlowPulse, so
                        // FlowPulse keeps whatever value FlowParameter starts with.
                        if (calibrationProfileBase is ITC_Compensate) {
                            Selbera.Comm.Data.DPC.SpecialParameter taskTempProcessOption =
                                new Selbera.Comm.Data.DPC.SpecialParameter {
                                    Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                        FlowCustomUnit = string.Empty,
                                        FlowK = 0
                                    },
                                    Special_ThermoParam = new Selbera.Comm.Data.DPC.ThermoParameter {
                                        TCCJC_Mode = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? CJCModeEnum.CJC_INNER : CJCModeEnum.CJC_CUSTOM,
                                        TCCJC_Value = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? 0 : (calibrationProfileBase as ITC_Compensate).CJCValue
                                    }
                                };
                            taskInfo.TaskSpecialParameter = taskTempProcessOption;
                        }

                        // The transfer function is set after the point list, from the UUT's
                        // TransferFunctionObject.
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);
                        break;

                    // Thermocouple transmitter: the input is an electrical signal whose app number
                    // and unit come from InputSignalUnitObject, with an electrical output matched
                    // by name.
                    case 320010: // 热电偶变送器

                        if (calibratorTaskInfo.UUT.Customer != null) {
                            taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                        }
                        var tcType = calibratorTaskInfo.UUT.InputRTDSignalObject;
                        // The input app number is computed by ItemClass.UnitConvertor from the
                        // input unit object rather than read from a signal type table.
                        taskInfo.UUTInputAppNumber = (int)ItemClass.UnitConvertor(calibratorTaskInfo.UUT.InputSignalUnitObject);
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        temptype = calibratorTaskInfo.UUT.TemperatureUnitObject;
                        // The input unit is the name of the input signal unit, with 3 decimals and
                        // 5 digits. The temperature unit read just above does not feed any field
                        // here.
                        taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.InputSignalUnitObject.Name;
                        taskInfo.UUTInputDecimals = 3;
                        taskInfo.UUTInputDataBits = 5;
                        taskInfo.UUTOutputDataBits = 6;
                        // The output decimals default to 4 and follow the resolution when it has
                        // fewer than 6 decimal places, as in the temperature transmitter.
                        outputDecimals = 4;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals = decimalsNum;
                                }
                            }
                        }

                        taskInfo.UUTOutputDecimals = outputDecimals;
                        electricUnits = ElectricSignalUnit.GetProUnits();
                        outputElectricSignalUnit =
                            electricUnits.FirstOrDefault(t => t.Name ==
                                                              calibratorTaskInfo.UUT.OutputSignalUnit);
                        if (outputElectricSignalUnit != null) {
                            taskInfo.UUTOutputAppNumber = outputElectricSignalUnit.ADT31XItemAppNumber;
                            taskInfo.UUTOutputUnit = outputElectricSignalUnit.Name;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        }

                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;
                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);

                        break;

                    // Flow transmitter: electrical input, flow output labelled "Flow", and the
                    // flow display unit passed in the special parameter.
                    case 320020: // 过程流量变送器

                        if (calibratorTaskInfo.UUT.Customer != null) {
                            taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                        }
                        rtdType = calibratorTaskInfo.UUT.InputRTDSignalObject;
                        // The input app number uses the flow-specific ADT31XItemAppNumber_Flow of
                        // the electrical input object; its Name becomes the input unit.
                        taskInfo.UUTInputAppNumber = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.ADT31XItemAppNumber_Flow;
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        temptype = calibratorTaskInfo.UUT.TemperatureUnitObject;
                        taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.Name;
                        taskInfo.UUTInputDecimals = 1;
                        taskInfo.UUTInputDataBits = 6;
                        taskInfo.UUTOutputDataBits = 6;
                        // The output decimals default to 3 here, with the usual resolution rule
                        // against the 6 output digits. Example: "0.05" gives 2.
                        outputDecimals = 3;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals = decimalsNum;
                                }
                            }
                        }

                        taskInfo.UUTOutputDecimals = outputDecimals;
                        var tempA = calibratorTaskInfo.UUT.OutputFlowSignalObject;
                        taskInfo.UUTOutputAppNumber = 0x05000000;
                        // The output unit is the literal text "Flow", and the actual flow unit
                        // travels in FlowCustomUnit of the special parameter.
                        taskInfo.UUTOutputUnit = "Flow";
                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        }

                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;
                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();
                        var flowInfo = calibratorTaskInfo.UUT.OutputFlowSignalObject;
                        // The special parameter sets only FlowCustomUnit, the display text of the
                        // output flow signal; the other flow fields keep their initial values.
                        Selbera.Comm.Data.DPC.SpecialParameter taskFlowOption =
                            new Selbera.Comm.Data.DPC.SpecialParameter {
                                Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                    FlowCustomUnit = calibratorTaskInfo.UUT.OutputFlowSignalObject.Display
                                }
                            };
                        taskInfo.TaskSpecialParameter = taskFlowOption;
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);

                        break;

                    // Process flow indicator: flow input with app number 0x05000000 and the unit
                    // text "Flow", electrical output when the UUT names one, and the flow display
                    // unit in the special parameter.
                    case 320040: // 过程流量

                        if (calibratorTaskInfo.UUT.Customer != null) {
                            taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                        }
                        var inputFlowType = calibratorTaskInfo.UUT.InputFlowSignalObject;
                        taskInfo.UUTInputAppNumber = 0x05000000;

                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        temptype = calibratorTaskInfo.UUT.TemperatureUnitObject;
                        taskInfo.UUTInputUnit = "Flow";
                        taskInfo.UUTInputDataBits = 5;
                        taskInfo.UUTOutputDataBits = 6;

                        // The output decimals are fixed at 4 before the resolution rule runs. That
                        // rule compares against the 6 output digits but stores its result in the
                        // input decimals.
                        taskInfo.UUTOutputDecimals = 4;
                        // The input decimals default to 2. Example: resolution "0.001" gives 3, so
                        // UUTInputDecimals becomes 3 while UUTOutputDecimals stays 4.
                        outputDecimals = 2;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals = decimalsNum;
                                }
                            }
                        }

                        taskInfo.UUTInputDecimals = outputDecimals;

                        // With no output electrical object, the output app number and unit keep
                        // their initial values; the output limits below are still applied.
                        if (calibratorTaskInfo.UUT.Pro_OutputEleSignalObject != null) {
                            taskInfo.UUTOutputAppNumber = calibratorTaskInfo.UUT.Pro_OutputEleSignalObject.ADT31XItemAppNumber;
                            taskInfo.UUTOutputUnit = calibratorTaskInfo.UUT.Pro_OutputEleSignalObject.Name;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        }


                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;
                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();
                        var flowInfo1 = calibratorTaskInfo.UUT.OutputFlowSignalObject;
                        // The flow unit here comes from the input flow signal, since flow is on
                        // the input side for this type.
                        Selbera.Comm.Data.DPC.SpecialParameter taskFlowOption1 =
                            new Selbera.Comm.Data.DPC.SpecialParameter {
                                Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                    FlowCustomUnit = calibratorTaskInfo.UUT.InputFlowSignalObject.Display
                                }
                            };
                        taskInfo.TaskSpecialParameter = taskFlowOption1;
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);

                        break;

                    // Temperature transmitter under the 33 group: both sides take their limits
                    // from the output signal, and both units come from the output electrical
                    // object.
                    case 330020: // 温度变送器

                        if (calibratorTaskInfo.UUT.Pro_OutputEleSignalObject != null) {
                            taskInfo.UUTOutputAppNumber = calibratorTaskInfo.UUT.Pro_OutputEleSignalObject.ADT31XItemAppNumber;
                        }
                        // The output limits, not the input ones, are copied to both the input and
                        // the output fields here.
                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        }

                        taskInfo.UUTInputDataBits = taskInfo.UUTOutputDataBits = 6;

                        taskInfo.UUTInputDecimals = taskInfo.UUTOutputDecimals = 4;
                        // Both units take the Name of Pro_OutputEleSignalObject, with 6 digits and
                        // 4 decimals on each side.
                        taskInfo.UUTOutputUnit = taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.Pro_OutputEleSignalObject.Name;

                        // The input app number is fixed at 0x05000000, while the output app number
                        // comes from the electrical object above.
                        taskInfo.UUTInputAppNumber = 0x05000000;
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceSpan.Value);
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;

                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();
                        break;

                    // Loop indicator under the 33 group: electrical input through its loop app
                    // number, the same unit on both sides, 5 digits with 3 decimals, and a
                    // transfer function from the UUT.
                    case 330010:

                        if (calibratorTaskInfo.UUT.Pro_InputEleSignalObject != null) {
                            // This case uses ADT31XItemAppNumber_Loop of the input object; case
                            // 330030 uses the plain ADT31XItemAppNumber instead.
                            taskInfo.UUTInputAppNumber = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.ADT31XItemAppNumber_Loop;
                        }
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        taskInfo.UUTInputDataBits = taskInfo.UUTOutputDataBits = 5;

                        taskInfo.UUTInputDecimals = taskInfo.UUTOutputDecimals = 3;
                        temptype = calibratorTaskInfo.UUT.TemperatureUnitObject;
                        taskInfo.UUTOutputUnit = taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.Name;

                        // The output app number is fixed at 0x05000000, while the input app number
                        // depends on the electrical object.
                        taskInfo.UUTOutputAppNumber = 0x05000000;
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceSpan.Value);
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;

                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);
                        break;

                    // Despite sharing its label with the other switch cases, this branch sends an
                    // analogue setup: electrical input and output, a full-scale error with
                    // FSPercent 100, and no switch options.
                    case 330030: // 温度开关

                        if (calibratorTaskInfo.UUT.Customer != null) {
                            taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                        }

                        if (calibratorTaskInfo.UUT.Pro_InputEleSignalObject != null) {
                            taskInfo.UUTInputAppNumber = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.ADT31XItemAppNumber;
                        }
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        if (calibratorTaskInfo.UUT.Pro_InputEleSignalObject != null) {
                            taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.Name;
                        }

                        // The input uses 3 decimals and 5 digits. The output uses 6 digits, with
                        // decimals defaulting to 4 and following the resolution when it has fewer
                        // than 6 places.
                        taskInfo.UUTInputDecimals = 3;
                        taskInfo.UUTInputDataBits = 5;
                        taskInfo.UUTOutputDataBits = 6;
                        outputDecimals = 4;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals = decimalsNum;
                                }
                            }
                        }

                        taskInfo.UUTOutputDecimals = outputDecimals;
                        electricUnits = ElectricSignalUnit.GetProUnits();
                        outputElectricSignalUnit =
                            electricUnits.FirstOrDefault(t => t.Name ==
                                                              calibratorTaskInfo.UUT.OutputSignalUnit);

                        if (outputElectricSignalUnit != null) {
                            taskInfo.UUTOutputAppNumber = outputElectricSignalUnit.ADT31XItemAppNumber;
                            taskInfo.UUTOutputUnit = outputElectricSignalUnit.Name;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        }

                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;
                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();
                        break;

                    // Switch under the 33 group: loop app number on the input, the same unit on
                    // both sides, a span-percentage error with 4 decimals, and switch options from
                    // the first profile point.
                    case 330040: // 温度开关

                        if (calibratorTaskInfo.UUT.Pro_InputEleSignalObject != null) {
                            taskInfo.UUTInputAppNumber = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.ADT31XItemAppNumber_Loop;
                        }
                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = taskInfo.UUTOutputMin =
                                (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = taskInfo.UUTOutputMax =
                                (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        }

                        taskInfo.UUTInputDataBits = taskInfo.UUTOutputDataBits = 6;

                        taskInfo.UUTInputDecimals = taskInfo.UUTOutputDecimals = 4;
                        if (calibratorTaskInfo.UUT.Pro_InputEleSignalObject != null) {
                            taskInfo.UUTOutputUnit = taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.Pro_InputEleSignalObject.Name;
                        }

                        taskInfo.UUTOutputAppNumber = 0x00;
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            // The cast applies to the tolerance alone and the rest is float
                            // arithmetic. Example: tolerance 0.5 with limits 4 and 20 gives 0.5 ×
                            // 16 / 100 = 0.08.
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value *
                                Math.Abs(taskInfo.UUTOutputMin - taskInfo.UUTOutputMax) / 100;
                        }

                        // Four error decimals keep small span errors such as 0.08 from being
                        // rounded away, matching the 4 data decimals of this case.
                        taskInfo.UUTErrorDecimals = 4;
                        taskInfo.UUTFSPercent = 0;
                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;

                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        // As in the other switches, the point range is the pair UUTOutputMin and
                        // UUTInputMax rather than the Min and Max of the list.
                        taskInfo.TaskCalPointMin = taskInfo.UUTOutputMin;
                        taskInfo.TaskCalPointMax = taskInfo.UUTInputMax;
                        #region 温度开关特殊设置
                        // The switch options repeat the temperature switch mapping: a High type
                        // gives Rise, and AlwaysOpen gives Opened_HighPressure.
                        taskOption =
                            new Selbera.Comm.Data.DPC.SpecialSwitchOption();
                        hartProcess = new Selbera.Comm.Data.DPC.HARTProcess();
                        taskOption.HartProcessValue = hartProcess;

                        pressureProfile = calibrationProfileBase as PressureCalibrationProfile;
                        point_step_list1 = pressureProfile.Points[0] as Pro_SwitchCalibrationPointInfo;

                        taskSwitchOption = new Selbera.Comm.Data.DPC.SwitchOptions();

                        taskSwitchOption.SwitchDeadbandMax = (float)point_step_list1.DeadBandMax;
                        taskSwitchOption.SwitchDeadbandMin = (float)point_step_list1.DeadBandMin;
                        taskSwitchOption.SwitchTripType = point_step_list1.Type ==
                            Cal2.DomainModel.PressureSwitchSetPointControlType.High
                            ? Selbera.Comm.Data.DPC.SwitchTripType.Rise
                            : Selbera.Comm.Data.DPC.SwitchTripType.Down;

                        taskSwitchOption.SwitchSetState =
                            point_step_list1.SwitchState.Equals(Cal2.DomainModel.Calibration.CalibrationPoint
                                .SwitchSettingState.AlwaysOpen)
                                ? Selbera.Comm.Data.DPC.SwitchState.Opened_HighPressure
                                : Selbera.Comm.Data.DPC.SwitchState.Closed_HighPressure;

                        taskOption.Special_SwitchOpt = taskSwitchOption;
                        #endregion

                        taskInfo.TaskSpecialOption = taskOption;
                        break;

                    // Totalizer: it needs a parseable profile but does not read its points. It
                    // sends five fixed points built from TotalFlow, and flow K and pulse settings
                    // when an input item exists.
                    case 320030: // 总量

                        // 校准点
                        calibrationProfileBase =
                            CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                                .CalProfileData);
                        if (calibrationProfileBase == null) {
                            return false;
                        }
                        // The input app number is 0 and the output app number is 0x05000000 for
                        // the totalizer.
                        taskInfo.UUTInputAppNumber = 0;
                        taskInfo.UUTOutputAppNumber = 0x05000000;
                        taskInfo.UUTOutputMin = 0;
                        // The output maximum comes from TotalFlow, but whether it is written
                        // depends on OutputSignalURV having a value, not on TotalFlow.
                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.TotalFlow.Value;
                        }
                        taskInfo.UUTOutputDataBits = 4;
                        // The decimals default to 2 and follow the resolution only when it has
                        // fewer than the 4 output digits. Example: "0.001" gives 3, and "0.0001"
                        // gives 4, which keeps 2.
                        var resolution1 = 2;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue)
                        {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.'))
                            {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits)
                                {
                                    resolution1 = decimalsNum;
                                }
                            }
                        }
                        // The output and the error share the same decimal count for the totalizer.
                        taskInfo.UUTOutputDecimals = resolution1;
                        taskInfo.UUTErrorDecimals = resolution1;

                        taskInfo.UUTOutputUnit = "Flow";
                        taskInfo.UUTInputDataBits = 6;

                        taskInfo.UUTInputDecimals = 0;
                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            // The tolerance is a percentage of the total. Example: tolerance 0.5
                            // with TotalFlow 1000 gives 0.5 / 100 × 1000 = 5.
                            taskInfo.UUTFSError = (float)(calibratorTaskInfo.UUT.ToleranceSpan.Value / 100 * calibratorTaskInfo.UUT.TotalFlow);
                        }

                        // The count is fixed at 5 even when the list below stays empty.
                        taskInfo.TaskCalPoints = 5;


                        taskCalPointList = new List<float>();
                        // The list holds TotalFlow × 10 followed by four zeros. For example,
                        // TotalFlow 1000 gives [10000, 0, 0, 0, 0], with Min 0 and Max 10000.
                        // Without OutputSignalURV the list is empty and the Min call below throws
                        // InvalidOperationException.
                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskCalPointList.Add((float)(calibratorTaskInfo.UUT.TotalFlow * 10));
                            taskCalPointList.Add(0);
                            taskCalPointList.Add(0);
                            taskCalPointList.Add(0);
                            taskCalPointList.Add(0);

                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();

                        // Flow K and pulse frequency are sent only when FlowVT_InputItem exists,
                        // together with that item's name as the unit text.
                        if (calibratorTaskInfo.UUT.FlowVT_InputItem != null) {
                            Selbera.Comm.Data.DPC.SpecialParameter taskVTCalOption = new Selbera.Comm.Data.DPC.SpecialParameter {
                                Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                    FlowCustomUnit = calibratorTaskInfo.UUT.FlowVT_InputItem.Name,
                                    FlowK = (float)calibratorTaskInfo.UUT.KParam,
                                    FlowPulse = (float)calibratorTaskInfo.UUT.PulseFrequency
                                }
                            };
                            taskInfo.TaskSpecialParameter = taskVTCalOption;
                        }



                        break;
                }
            }

            #endregion

            #region 处理工艺型任务

            // The process region parses the profile once, before its switch. Every id starting
            // with "4" therefore returns false on an unusable profile, including ids without a
            // case.
            if (uutTypeId.ToString().StartsWith("4")) {
                // 获取表的校准点
                var calibrationProfileBase =
                    CalibrationProfileBase.GetUUTCalibrationProfile(calibratorTaskInfo.UUT
                        .CalProfileData);
                if (calibrationProfileBase == null) {
                    return false;
                }

                // These cases match the class 400 ids handled at the top of the method, so the
                // instrument type and category set there describe the same UUT that these fields
                // fill.
                switch (calibratorTaskInfo.UUTType.UUTTypeID) {
                    // Process TC/RTD transmitter: signal-table input app number, defaults when
                    // limits are missing, electrical output with 4–20 defaults, and cold-junction
                    // settings for TC profiles.
                    case 400020: // TC
                        if (calibratorTaskInfo.UUT.Customer != null) {
                            taskInfo.UUTCustomer = calibratorTaskInfo.UUT.Customer.Name;
                        }
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            // The TC table is matched on UUTTypeID, while the RTD table is matched
                            // on SubUUTType, both against the UUTTypeID of
                            // Pro_InputSignalTypeObject.
                            taskInfo.UUTInputAppNumber = (int)TCSignalType.GetTCSignals().Where(t => t.UUTTypeID == calibratorTaskInfo.UUT.Pro_InputSignalTypeObject.UUTTypeID).FirstOrDefault().ADT31XItemAppNumber;
                        } else {
                            taskInfo.UUTInputAppNumber = (int)RTDSignalType.GetRTDSignals().Where(t => t.SubUUTType == calibratorTaskInfo.UUT.Pro_InputSignalTypeObject.UUTTypeID).FirstOrDefault().ADT31XItemAppNumber;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        } else {
                            // Unlike the temperature region, missing limits get explicit defaults
                            // here: 0..100 on the input side.
                            taskInfo.UUTInputMin = 0;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        } else {
                            taskInfo.UUTInputMax = 100;
                        }

                        taskInfo.UUTInputDataBits = 5;
                        taskInfo.UUTInputDecimals = 1;
                        taskInfo.UUTOutputDataBits = 6;
                        var outputDecimals = 4;
                        if (calibratorTaskInfo.UUT.Resolution.HasValue) {
                            var precision = calibratorTaskInfo.UUT.Resolution.ToString();
                            if (precision.Contains('.')) {
                                var decimalsNum = precision.Length - precision.IndexOf('.') - 1;
                                if (decimalsNum < taskInfo.UUTOutputDataBits) {
                                    outputDecimals = decimalsNum;
                                }
                            }
                        }

                        taskInfo.UUTOutputDecimals = outputDecimals;
                        var electricUnits = ElectricSignalUnit.GetProUnits();
                        var outputElectricSignalUnit =
                            electricUnits.FirstOrDefault(t => t.Name ==
                                                              calibratorTaskInfo.UUT.OutputSignalUnit);
                        if (outputElectricSignalUnit != null) {
                            taskInfo.UUTOutputAppNumber = outputElectricSignalUnit.ADT31XItemAppNumber;
                            taskInfo.UUTOutputUnit = outputElectricSignalUnit.Name;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalLRV.HasValue) {
                            taskInfo.UUTOutputMin = (float)calibratorTaskInfo.UUT.OutputSignalLRV.Value;
                        } else {
                            // The output defaults are 4 and 20 when the UUT gives no limits. For
                            // example, only OutputSignalURV 10 gives an output range of 4..10.
                            taskInfo.UUTOutputMin = 4;
                        }

                        if (calibratorTaskInfo.UUT.OutputSignalURV.HasValue) {
                            taskInfo.UUTOutputMax = (float)calibratorTaskInfo.UUT.OutputSignalURV.Value;
                        } else {
                            taskInfo.UUTOutputMax = 20;
                        }

                        // The input unit is written only for non-empty text; otherwise
                        // UUTInputUnit keeps its initial value.
                        if (!string.IsNullOrEmpty(calibratorTaskInfo.UUT.InputSignalUnit)) {
                            taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.InputSignalUnit;
                        }

                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;
                        var calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        var taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();

                        // Cold-junction data is sent only when the UUT is marked as TC and the
                        // profile implements ITC_Compensate. This initializer leaves FlowPulse
                        // unset.
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            if (calibrationProfileBase is ITC_Compensate) {
                                Selbera.Comm.Data.DPC.SpecialParameter taskTCProcessOption =
                                            new Selbera.Comm.Data.DPC.SpecialParameter {
                                                Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                                    FlowCustomUnit = string.Empty,
                                                    FlowK = 0
                                                },
                                                Special_ThermoParam = new Selbera.Comm.Data.DPC.ThermoParameter {
                                                    TCCJC_Mode = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? CJCModeEnum.CJC_INNER : CJCModeEnum.CJC_CUSTOM,
                                                    TCCJC_Value = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? 0 : (calibrationProfileBase as ITC_Compensate).CJCValue
                                                }
                                            };
                                taskInfo.TaskSpecialParameter = taskTCProcessOption;
                            }
                        }

                        // The transfer function follows the UUT's TransferFunctionObject, as in
                        // the temperature transmitter cases.
                        taskInfo.UUTTransferFunc = GetTransferFunction(calibratorTaskInfo.UUT.TransferFunctionObject);
                        break;

                    // These six ids share the input setup of the transmitter case but set no
                    // output fields, transfer function or switch options, so those keep their
                    // initial values.
                    case 400010: // RTD
                    case 400040: // RES
                    case 400050: // 热电偶毫伏
                    case 400060: // 毫秒级电阻
                    case 400070: // 热电偶毫伏增强
                    case 400080: // 电阻增强
                        // The app number lookup is the same as in the transmitter case: TC by
                        // UUTTypeID, RTD by SubUUTType.
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTInputAppNumber = (int)TCSignalType.GetTCSignals().FirstOrDefault(t => t.UUTTypeID == calibratorTaskInfo.UUT.Pro_InputSignalTypeObject.UUTTypeID).ADT31XItemAppNumber;
                        } else {
                            taskInfo.UUTInputAppNumber = (int)RTDSignalType.GetRTDSignals().Where(t => t.SubUUTType == calibratorTaskInfo.UUT.Pro_InputSignalTypeObject.UUTTypeID).FirstOrDefault().ADT31XItemAppNumber;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        } else {
                            taskInfo.UUTInputMin = 0;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        } else {
                            taskInfo.UUTInputMax = 100;
                        }

                        taskInfo.UUTInputDataBits = 5;
                        taskInfo.UUTInputDecimals = 1;

                        // Input unit and tolerance follow the same rules as in the transmitter
                        // case: a non-empty unit is copied, and a missing tolerance leaves
                        // UUTFSError unchanged.
                        if (!string.IsNullOrEmpty(calibratorTaskInfo.UUT.InputSignalUnit)) {
                            taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.InputSignalUnit;
                        }

                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;

                        taskInfo.TaskCalPoints = calibrationProfileBase.SetPointNumber;
                        calibrationPointList = calibrationProfileBase.Points
                            .Select(p => p.SetPoint).ToList();
                        taskCalPointList = new List<float>();
                        for (var i = 0; i < calibrationPointList.Count; i++) {
                            taskCalPointList.Add((float)calibrationPointList[i]);
                        }

                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPointMin = taskCalPointList.Min();
                        taskInfo.TaskCalPointMax = taskCalPointList.Max();

                        // Only TC profiles that implement ITC_Compensate send a thermocouple
                        // parameter; RTD units leave TaskSpecialParameter at its initial value.
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            if (calibrationProfileBase is ITC_Compensate) {
                                Selbera.Comm.Data.DPC.SpecialParameter taskTCProcessOption =
                                            new Selbera.Comm.Data.DPC.SpecialParameter {
                                                Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                                    FlowCustomUnit = string.Empty,
                                                    FlowK = 0,
                                                    FlowPulse = 0
                                                },
                                                Special_ThermoParam = new Selbera.Comm.Data.DPC.ThermoParameter {
                                                    TCCJC_Mode = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? CJCModeEnum.CJC_INNER : CJCModeEnum.CJC_CUSTOM,
                                                    TCCJC_Value = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? 0 : (calibrationProfileBase as ITC_Compensate).CJCValue
                                                }
                                            };
                                taskInfo.TaskSpecialParameter = taskTCProcessOption;
                            }
                        }

                        break;

                    // Process temperature switch: the input is set up like the other process
                    // cases, with a single switch point and dead band, and cold-junction settings
                    // for TC profiles.
                    case 400030: // 温度开关
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            taskInfo.UUTInputAppNumber = (int)TCSignalType.GetTCSignals().FirstOrDefault(t => t.UUTTypeID == calibratorTaskInfo.UUT.Pro_InputSignalTypeObject.UUTTypeID).ADT31XItemAppNumber;
                        } else {
                            taskInfo.UUTInputAppNumber = (int)RTDSignalType.GetRTDSignals().Where(t => t.SubUUTType == calibratorTaskInfo.UUT.Pro_InputSignalTypeObject.UUTTypeID).FirstOrDefault().ADT31XItemAppNumber;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalLRV.HasValue) {
                            // 上下限：AI 和 AO 是相同的
                            taskInfo.UUTInputMin = (float)calibratorTaskInfo.UUT.InputSignalLRV.Value;
                        } else {
                            taskInfo.UUTInputMin = 0;
                        }

                        if (calibratorTaskInfo.UUT.InputSignalURV.HasValue) {
                            taskInfo.UUTInputMax = (float)calibratorTaskInfo.UUT.InputSignalURV.Value;
                        } else {
                            taskInfo.UUTInputMax = 100;
                        }

                        taskInfo.UUTInputDataBits = 5;
                        taskInfo.UUTInputDecimals = 1;

                        if (!string.IsNullOrEmpty(calibratorTaskInfo.UUT.InputSignalUnit)) {
                            taskInfo.UUTInputUnit = calibratorTaskInfo.UUT.InputSignalUnit;
                        }

                        if (calibratorTaskInfo.UUT.ToleranceSpan.HasValue) {
                            taskInfo.UUTFSError = (float)calibratorTaskInfo.UUT.ToleranceSpan.Value;
                        }

                        taskInfo.UUTErrorDecimals = 1;
                        taskInfo.UUTFSPercent = 100;

                        // 处理温度开关
                        var switchProfile = calibrationProfileBase as Pro_TemperatureSwitchCalibrationProfile;
                        // A profile that is not a Pro_TemperatureSwitchCalibrationProfile returns
                        // false, after the input fields have already been written.
                        if (switchProfile == null) {
                            return false;
                        }

                        // Only the first entry of SwitchPoints is used, and it must be a
                        // ProNew_SwitchCalibrationPointInfo. An empty list or another type gives
                        // null and a false return.
                        var switchPoint =
                            switchProfile.SwitchPoints.FirstOrDefault() as ProNew_SwitchCalibrationPointInfo;
                        if (switchPoint == null) {
                            return false;
                        }

                        // One point is sent, and TaskCalPointMin and TaskCalPointMax are not set
                        // in this case.
                        taskCalPointList = new List<float>();
                        taskCalPointList.Add((float)switchPoint.SetPoint);
                        taskInfo.TaskCalPointList = taskCalPointList;
                        taskInfo.TaskCalPoints = 1;
                        // 温度开关特殊设置
                        var taskSwitchOption = new Selbera.Comm.Data.DPC.SwitchOptions();

                        // The set state is fixed at Closed_HighPressure, and the trip type goes
                        // through the same GetPressureSwitchActionType conversion the pressure
                        // switch uses.
                        taskSwitchOption.SwitchSetState = Selbera.Comm.Data.DPC.SwitchState.Closed_HighPressure;
                        taskSwitchOption.SwitchTripType = this.GetPressureSwitchActionType(switchPoint.Type);
                        taskSwitchOption.SwitchDeadbandMin = (float)switchPoint.DeadBandMin;
                        taskSwitchOption.SwitchDeadbandMax = (float)switchPoint.DeadBandMax;
                        // This option record carries only the switch options; its HART process
                        // value is not assigned here.
                        Selbera.Comm.Data.DPC.SpecialSwitchOption taskOption =
                            new Selbera.Comm.Data.DPC.SpecialSwitchOption();

                        taskOption.Special_SwitchOpt = taskSwitchOption;
                        taskInfo.TaskSpecialOption = taskOption;

                        // The cold-junction parameter is added under the same TC and
                        // ITC_Compensate conditions as in the other process cases.
                        if (calibratorTaskInfo.UUT.IsPro_TC) {
                            if (calibrationProfileBase is ITC_Compensate) {
                                Selbera.Comm.Data.DPC.SpecialParameter taskTCProcessOption =
                                            new Selbera.Comm.Data.DPC.SpecialParameter {
                                                Special_FlowParam = new Selbera.Comm.Data.DPC.FlowParameter {
                                                    FlowCustomUnit = string.Empty,
                                                    FlowK = 0,
                                                    FlowPulse = 0
                                                },
                                                Special_ThermoParam = new Selbera.Comm.Data.DPC.ThermoParameter {
                                                    TCCJC_Mode = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? CJCModeEnum.CJC_INNER : CJCModeEnum.CJC_CUSTOM,
                                                    TCCJC_Value = (calibrationProfileBase as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Inner) ? 0 : (calibrationProfileBase as ITC_Compensate).CJCValue
                                                }
                                            };
                                taskInfo.TaskSpecialParameter = taskTCProcessOption;
                            }
                        }

                        break;
                }
            }

            #endregion 处理工艺型任务
            // Reaching this point means no check failed, including for ids outside every case,
            // which return true with only the common fields set.
            return true;
        }

    }
}
