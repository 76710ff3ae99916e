/*
 * Converts a calibration task imported from an IXVOTRA calibrator into a CalibrationRecord for the
 * unit under test. A dispatcher method switches on the instrument type and passes the task and UUT
 * to the converter for that type; the dial pressure gauge converter is the one implemented here.
 * That converter builds the record in a fixed order: calibration info and reference device, then
 * UUT profile and item settings, then accuracy, record number and due date, then the test point
 * profile. It then fills the as-found and as-left test data from the task's up and down string
 * lists and calculates the results. Errors during calculation are only logged, while any other
 * error shows a message and yields null.
 */
using Telveria.FW.Machine.IXVOTRA;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Each case passes the task and UUT unchanged to the converter for that instrument type. A
        /// type with no case falls through to default, so callers must be ready for a null record.
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord ConvertIXVOTRACalTaskData(Telveria.FW.Machine.IXVOTRA.IXVOTRACalTask task, Telveria.FW.Common.InstrumentTypeEnum insType, Cal2.DomainModel.UUT u)
        {
            switch (insType)
            {
                case Telveria.FW.Common.InstrumentTypeEnum.P_DialPressureGauges:
                    return ConvertConST31XDialPressureGaugeTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.P_DigitalPressureGauges:
                    return ConvertConST31XDigitalPressureGaugeTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.P_PressureTransmitters:
                    return ConvertConST31XPressureTransmitterTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.P_PressureSwitches:
                    return ConvertConST31XPressureSwitchTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.P_IPConverters:
                    return ConvertConST31XIPConverterTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.RTD_IndicatorsRecorders:
                    return ConvertConST31XRTDInditorTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.RTD_Transmitters:
                    return ConvertConST31XRTDTransmittersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.RTD_SwitchesThermostats:
                    return ConvertConST31XRTDSwitchesTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.TC_IndicatorsRecorders:
                    return ConvertConST31XTCIndicatorTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.TC_Transmitters:
                    return ConvertConST31XTCTransmittersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.TC_SwitchesThermostats:
                    return ConvertConST31XTCSwitchesTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Flow_Delta_PressureFlowmeters:
                    return ConvertConST31XFlow_Delta_PressureFlowmetersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Flow_InstantaneousFlowmeters:
                    return ConvertConST31XFlow_InstantaneousFlowmetersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Flow_FlowVolumeTotalizers:
                    return ConvertConST31XFlow_FlowVolumeTotalizersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Flow_TachometersVortexMeters:
                    return ConvertConST31XFlow_TachometersVortexMetersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Loop_LoopIndicators:
                    return ConvertConST31XLOOPIndicatorsTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Loop_SignalIsolatorConverters:
                    return ConvertConST31XLOOPSignalIsolatorConvertersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Loop_SensorsTransmitters:
                    return ConvertConST31XLoop_SensorsTransmittersTaskData(task, u);
                case Telveria.FW.Common.InstrumentTypeEnum.Loop_LimitSwitchesAlarms:
                    return ConvertConST31XLoopLimitSwitchesAlarmsTaskData(task, u);
                default:
                    break;
            }
            return null;
        }
        #region IXVOTRA ST表计

        /// <summary>
        /// Builds a complete dial pressure gauge record from one IXVOTRA task. Reference and
        /// process readings arrive as strings per point and direction and are parsed into set point
        /// data. Returns null after showing a message if anything outside the inner try blocks
        /// throws.
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord ConvertConST31XDialPressureGaugeTaskData(Telveria.FW.Machine.IXVOTRA.IXVOTRACalTask task, UUT u)
        {
            try
            {
                // 创建新的转化后的任务记录
                CalibrationRecord calibrationRecord = new CalibrationRecord();
                // 转化Uut标定信息
                calibrationRecord.UUTInfo = new DialPressureGaugeInfo(u);
                // Marks the record as coming from a calibrator import, not from manual entry.
                calibrationRecord.DataSource = CalRecordDataSource.Calibrator;
                calibrationRecord.CalibrationInfo = new CalibrationInfo();
                // SetDatetimeValueValid chooses the calibration date from the task's as-found and
                // as-left dates. This date is later the base for the due date calculation.
                calibrationRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                calibrationRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                // The temperature value comes from the task, but its unit is always the default
                // ambient temperature unit, not a unit carried by the task.
                calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                calibrationRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmospheric pressure and its unit come from global settings, because the task
                // supplies no such reading.
                calibrationRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                calibrationRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                // The laboratory is the default one linked to the logged-in user's ID, so the same
                // task imports with different lab info for different users.
                var labinfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                calibrationRecord.CalibrationInfo.LabInfo = labinfo;
                //添加标准器件信息 添加时判断是否存在该溯源编号的校准器件
                LabDevice devlice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                // Any exception while building or saving the new device is swallowed. If it
                // happens before devlice is assigned, no reference device is attached. If Save
                // throws, the unsaved object is still attached below.
                try
                {
                    if (devlice == null)
                    {
                        //添加校准器件信息
                        string strMF = "";
                        string strName = "";
                        // strName is still empty at this point, so the model defaults to an empty
                        // string and not to whatever name is found next.
                        string strModel = strName;
                        // Name, model and manufacturer are copied from the device with this fixed
                        // system ID, field by field. Any field that is missing or empty keeps its
                        // empty default.
                        var dev = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (dev != null)
                        {
                            if (!string.IsNullOrEmpty(dev.DeviceName))
                                strName = dev.DeviceName;
                            if (!string.IsNullOrEmpty(dev.DeviceModel))
                                strModel = dev.DeviceModel;
                            if (!string.IsNullOrEmpty(dev.Manufacturer))
                                strMF = dev.Manufacturer;
                        }
                        var app = System.Windows.Application.Current as IApp;
                        // The new lab device gets a 12-month cycle, category "1" and DeviceNo set
                        // to the task's reference serial number. A later import with the same
                        // serial finds this saved device instead of creating another.
                        devlice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = Cal2.DomainModel.Common.CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = strMF,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = strName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = strModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",                            //描述
                            Operator = app.LoginUser
                        };
                        LabDeviceDAO.Save(devlice);
                    }
                }
                catch
                {
                }
                // The device list is created only when a device is available; otherwise
                // CalibrationDeviceList keeps whatever CalibrationInfo gave it.
                if (devlice != null)
                {
                    //获得校准器件信息
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(devlice);
                }

                //取得Uut配置信息
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                //加载配置选项信息
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                // Both loaders take a collection, so the single default profile is wrapped in one.
                // The calibration item list they prepare on it is then assigned to the record's
                // item config.
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy() { Type = AccuracyType.FullSpan };
                // Accuracy is always full-span. FSPercent is set only from the UUT's
                // ToleranceSpan, rounded to 7 decimals. Without it, FSPercent keeps the
                // PressureAccuracy default and AccuracyStr is not set.
                if (u.ToleranceSpan.HasValue)
                {
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)u.ToleranceSpan.Value, 7);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                }

                // The query is used only as an existence test: First throws when no predefined
                // accuracy lies within 0.00001 of FSPercent, and control moves to the catch. For
                // example, FSPercent 0.35 with no 0.35 entry in AccuracyList ends up in the catch.
                try
                {
                    var accuracy = (from t in GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable() where Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < (0.00001) select t).First();
                }
                catch
                {
                    // An unmatched accuracy is registered only when it came from the UUT
                    // tolerance, so a default FSPercent is never added.
                    if (u.ToleranceSpan.HasValue)
                    {
                        GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);

                        // The whole custom list is written back as one string of values joined by
                        // ":". It is stored under CalSettings, key CustomAccuracyList, section
                        // DialPressureGauge, so the value is still there on the next start.
                        SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        systemSetDAO.Save();
                    }
                }

                #region 校准记录编号
                // SetRecordNo fills the record number from the task after the UUT and profile data
                // are in place.
                SetRecordNo(calibrationRecord, task);
                #endregion
                // The interval value, date type and the list of selectable interval types all come
                // from the UUT, not from the task.
                calibrationRecord.CalibrationInfo.CalIntervalValue = u.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);


                // The first industry norm of the profile supplies the record's code and name. All
                // norms are copied as serializable items. With no norms, these fields stay unset.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                    foreach (var norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm item = new SerializableIndustryNorm(norm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(item);
                    }
                }

                // Records from this import are always plain calibrations with JJG mode off.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = false;
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                // The range is set only when both bounds and a unit are present; otherwise the
                // profile keeps its default range.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profile.Range = new PressureRange((double)u.InputSignalLRV.Value, (double)u.InputSignalURV.Value, Unit.GetUnit(u.InputSignalUnit));
                }
                profile.IsTapping = false;
                // Points at or above zero and negative points are counted separately. For example,
                // points -10, 0, 50 and 100 give SetPointNumber 3 and NegativeSetPointNumber 1.
                profile.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = task.CalPointsList.Where(t => t < 0).Count();
                //获得测试点序列信息
                profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();

                // Profile points keep the task's order, are numbered from 1 and are rounded to 7
                // decimals.
                for (int j = 0; j < task.CalPointsList.Count; j++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[j], 7));
                    point.SequenceNumber = j + 1;
                    profile.Points.Add(point);
                }
                // One cycle matches the single-iteration loops that fill the test data below.
                profile.Cycles = 1;

                // As-found and as-left data are built from the same profile object and the global
                // dial gauge accuracy settings. Data for a pass that was not executed is discarded
                // further down.
                calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

                calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                // A pass counts as calibrated only when its state is Executed; every other state
                // is treated as not done.
                bool isCalibratedAsFound = task.IsCalibratedAsFound == Telveria.FW.Common.TaskExecuteState.Executed;
                bool isCalibratedAsLeft = task.IsCalibratedAsLeft == Telveria.FW.Common.TaskExecuteState.Executed;
                // Whether up readings exist is judged from the first up standard entry of the
                // as-found pass, or of the as-left pass when as-found was not executed. The same
                // flag then drives both passes, and the list must have at least one entry.
                bool alloUp = false;
                if (isCalibratedAsFound)
                {
                    alloUp = !string.IsNullOrEmpty(task.AsFoundUpStandardList[0]);
                }
                else if (isCalibratedAsLeft)
                {
                    alloUp = !string.IsNullOrEmpty(task.AsLeftUpStandardList[0]);
                }
                // Down readings are detected the same way from the first down standard entry.
                bool alloDown = false;
                if (isCalibratedAsFound)
                {
                    alloDown = !string.IsNullOrEmpty(task.AsFoundDownStandardList[0]);
                }
                else if (isCalibratedAsLeft)
                {
                    alloDown = !string.IsNullOrEmpty(task.AsLeftDownStandardList[0]);
                }
                // Unless both directions have readings, only up data is stored. For example, with
                // down readings but no up readings, upSource stays empty and the down data is also
                // left out.
                bool isUpCalCur = !alloUp || !alloDown;
                ObservableCollection<DialPressureGaugeSetPointData> upSource = new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> downSource = new ObservableCollection<DialPressureGaugeSetPointData>();
                // Set point data is filled only for ISO17025 profiles. For other standard types,
                // the test data objects keep no source points.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isCalibratedAsFound)
                {
                    for (int i = 0; i < 1; i += 1)
                    {
                        upSource = new ObservableCollection<DialPressureGaugeSetPointData>();
                        downSource = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // CalPoints sets how many entries are read from CalPointsList and from
                        // each reading list, so each list must hold at least that many.
                        int count = task.CalPoints;
                        for (int j = i * count; j < i * count + count; j++)
                        {
                            var point = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                            point.SequenceNumber = j + 1;
                            // The point unit is the task's UUT input unit name, not the profile
                            // range unit.
                            point.Unit = task.UUTData.InputUnitName;
                            int pointIndex = j;
                            // With a single cycle (i = 0) pointIndex always equals j. The wrap only
                            // matters if more cycles are looped, so that every cycle reuses the
                            // same CalPoints entries.
                            while (pointIndex >= task.CalPoints)
                            {
                                pointIndex -= task.CalPoints;
                            }
                            point.SetPoint = task.CalPointsList[pointIndex];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            if (alloUp)
                            {
                                var upData = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                // Up readings are numbered 1 to count in point order.
                                upData.SequenceNumber = j % count + 1;
                                upData.CycleIndex = i + 1;
                                upData.CalibrationPoint = point;
                                double d = double.NaN;
                                // A reading string that cannot be parsed becomes NaN instead of
                                // failing the import; the process string gives the UUT reading.
                                if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[pointIndex], out d))
                                    upData.RefValue = d;
                                else
                                    upData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[pointIndex], out d))
                                    upData.TappedUUTValue = d;
                                else
                                    upData.TappedUUTValue = double.NaN;
                                upSource.Add(upData);
                            }
                            if (alloDown)
                            {
                                var downData = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                // Down readings are numbered from the top: with count 5, j = 0
                                // gets 10 and j = 4 gets 6. Added in reverse below, they continue
                                // the up sequence from 6 to 10.
                                downData.SequenceNumber = 2 * count - j % count;
                                downData.CycleIndex = i + 1;
                                downData.CalibrationPoint = point;
                                double d = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[pointIndex], out d))
                                    downData.RefValue = d;
                                else
                                    downData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[pointIndex], out d))
                                    downData.TappedUUTValue = d;
                                else
                                    downData.TappedUUTValue = double.NaN;
                                downSource.Add(downData);
                            }
                        }
                        // One-way is the default and becomes Symmetric only when down data is
                        // appended.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int j = 0; j < upSource.Count; j++)
                        {
                            (calibrationRecord.AsFoundData as Cal2.DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(upSource[j]);
                        }
                        if (!isUpCalCur)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Walking downSource backwards adds the highest point first, so the
                            // stored order matches the sequence numbers 6, 7, … after the up run.
                            for (int j = downSource.Count - 1; j > -1; j--)
                            {
                                (calibrationRecord.AsFoundData as Cal2.DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(downSource[j]);
                            }
                        }
                    }
                }
                // The as-left pass repeats the as-found construction with the AsLeft lists. It
                // uses the alloUp and alloDown flags decided earlier, which may come from the
                // as-found lists.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isCalibratedAsLeft)
                {
                    for (int i = 0; i < 1; i += 1)
                    {
                        upSource = new ObservableCollection<DialPressureGaugeSetPointData>();
                        downSource = new ObservableCollection<DialPressureGaugeSetPointData>();
                        int count = task.CalPoints;
                        for (int j = i * count; j < i * count + count; j++)
                        {
                            var point = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                            point.SequenceNumber = j + 1;
                            point.Unit = task.UUTData.InputUnitName;
                            int pointIndex = j;
                            while (pointIndex >= task.CalPoints)
                            {
                                pointIndex -= task.CalPoints;
                            }
                            point.SetPoint = task.CalPointsList[pointIndex];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            if (alloUp)
                            {
                                var upData = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                upData.SequenceNumber = j % count + 1;
                                upData.CycleIndex = i + 1;
                                upData.CalibrationPoint = point;
                                double d = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[pointIndex], out d))
                                    upData.RefValue = d;
                                else
                                    upData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[pointIndex], out d))
                                    upData.TappedUUTValue = d;
                                else
                                    upData.TappedUUTValue = double.NaN;
                                upSource.Add(upData);
                            }
                            if (alloDown)
                            {
                                var downData = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                downData.SequenceNumber = 2 * count - j % count;
                                downData.CycleIndex = i + 1;
                                downData.CalibrationPoint = point;
                                double d = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[pointIndex], out d))
                                    downData.RefValue = d;
                                else
                                    downData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[pointIndex], out d))
                                    downData.TappedUUTValue = d;
                                else
                                    downData.TappedUUTValue = double.NaN;
                                downSource.Add(downData);
                            }
                        }
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int j = 0; j < upSource.Count; j++)
                        {
                            (calibrationRecord.AsLeftData as Cal2.DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(upSource[j]);
                        }
                        if (!isUpCalCur)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int j = downSource.Count - 1; j > -1; j--)
                            {
                                (calibrationRecord.AsLeftData as Cal2.DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(downSource[j]);
                            }
                        }
                    }
                }
                // A pass that was not executed loses its test data, so the record holds only
                // measured passes.
                if (!isCalibratedAsLeft)
                {
                    calibrationRecord.AsLeftData = null;
                }
                if (!isCalibratedAsFound)
                {
                    calibrationRecord.AsFoundData = null;
                }
                // A calculation failure is logged, and the record is still returned without a
                // result.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // UUTInfo is attached before Calculate so the calculation sees the
                        // record's accuracy. When both passes exist, the as-left result replaces
                        // the as-found result.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return calibrationRecord;
            }
            catch (Exception ex)
            {
                // The message is posted through the dispatcher, naming the task that failed. The
                // error is logged, and null tells the caller that nothing was converted.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
        #endregion
    }
}
