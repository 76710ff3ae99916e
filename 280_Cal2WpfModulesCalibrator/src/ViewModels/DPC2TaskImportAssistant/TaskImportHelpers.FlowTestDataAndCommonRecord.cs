/*
 * Builds calibration test data from results imported off a DPC2 device, for two kinds of flow
 * instrument, and fills in the shared fields of a calibration record. Initialize_FlowTV turns the
 * configured test points and the per-repeat result points into a profile plus set points, each
 * with one ascending/descending reading per cycle. Initialize_FlowVT treats each repeat as its own
 * set point holding one reading. Initialize_CommonRecord fills the lab, environment, interval,
 * business type and record ID, preferring as-left results over as-found ones. It then calls
 * AddLabDevices to collect the standards that were used into the record's device list, adding each
 * serial number once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera;
using Selbera.Comm.Devices.DPC2;
using Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    #region 导入任务最佳结果助手
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region 实例变量/属性

        #region 流量计类型
        /// <summary>
        /// Builds the profile and the readings from the same TestPointList, so profile point i and
        /// set point i describe the same test point. The cycle count is the device's repeat count.
        /// </summary>
        Process_FLOW_TachometersVortexMeters_TestData Initialize_FlowTV(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DITurbineFlowmeter instrumentInfo)
        {
            var _source_PointData = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
            var _test_PointData = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();


            var _profile = new FLOWTachometersVortexMetersCalibrationProfile();
            // Precondition: the record's UUTInfo must be a FLOWTachometersVortexMetersGaugeInfo;
            // with the "as" cast, any other type leaves _info null and the next line throws.
            var _info = calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            _profile.Range = new PressureRange(_info.InputDownValue, _info.InputUpValue, _info.InputUnitStr).ToEnString();
            // Set points are split by sign. For example, set values {-10, 0, 50, 100} give
            // SetPointNumber 3 and NegativeSetPointNumber 1, with zero counted as positive.
            _profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
            _profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count();

            _profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // 直接将参考值四舍五入保留7位小数
                CalibrationPointInfo cpInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                // The unit comes from the instrument's input range, not from the UUT info's input
                // unit used for Range above.
                cpInfo.Unit = instrumentInfo.InputRange.Unit.Name;
                // Sequence numbers are 1-based and follow TestPointList order, matching the
                // SequenceNumber given to set points further down.
                cpInfo.SequenceNumber = i + 1;
                _profile.Points.Add(cpInfo);
            }

            _profile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // The test data object is created before the readings because each set point and each
            // single-cycle point takes it as a constructor argument. Clearing SourceProcessData
            // leaves only the imported set points in it.
            var _data = new Process_FLOW_TachometersVortexMeters_TestData(_info, _profile, new AccuracyGradesSetting());
            bool isOneWay = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.OneWay;
            // Same value as _profile.Cycles; the cycle loops below run from 0 to times - 1.
            int times = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            _data.SourceProcessData.Clear();
            _data.Profile.DivisionMethod = isOneWay ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;

            var header = instrumentResultData.ResultData.ProcessPointList;

            // ISO 17025 one-way runs read only Up-direction result points and copy the same
            // reading into both the ascending and descending fields.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isOneWay)
            {
                ObservableCollection<FLOWTachometersVortexMeters_SetPointData> setpointColl = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                for (int setpointIndex = 0; setpointIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; setpointIndex++)
                {
                    var setPointData = new FLOWTachometersVortexMeters_SetPointData(_data);
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[setpointIndex].SetValue;
                    setPointData.SequenceNumber = setpointIndex + 1;
                    for (int cycleIndex = 0; cycleIndex < times; cycleIndex++)
                    {
                        // RepeatIndex is matched against the zero-based cycle index. With Repeats
                        // 3, the result points with repeat 0, 1 and 2 form the three cycles.
                        var group = header.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                        // The match uses exact double equality between the result point's SetValue
                        // and the unrounded test point set value, not the 7-digit rounded profile
                        // value.
                        var downPoint = group.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        Initialize_ProgressPointData(downPoint);
                        var pointData = new FLOWTachometersVortexMeters_SingleCyclePointData(_data);
                        pointData.SequenceNumber = setpointIndex + 1;
                        pointData.SetPoint = setPointData.SetPoint;
                        pointData.AscRefValue = downPoint.InputValue;
                        // The numeric values keep full precision; only the string forms are
                        // rounded, to the test data's reference or UUT digit counts.
                        pointData.AscRefValueStr = DecimalDigitsRound.Round(pointData.AscRefValue, _data.ReferenceDecimalDigits);
                        pointData.AscUUTValue = downPoint.OutputValue;
                        pointData.AscUUTValueStr = DecimalDigitsRound.Round(pointData.AscUUTValue, _data.UUTDecimalDigits);
                        pointData.DescRefValue = downPoint.InputValue;
                        pointData.DescRefValueStr = DecimalDigitsRound.Round(pointData.DescRefValue, _data.ReferenceDecimalDigits);
                        pointData.DescUUTValue = downPoint.OutputValue;
                        pointData.DescUUTValueStr = DecimalDigitsRound.Round(pointData.DescUUTValue, _data.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(pointData);
                    } // end for
                    setpointColl.Add(setPointData);
                } // end for
                // The finished set points are added to SourceProcessData in TestPointList order.
                for (int i = 0; i < setpointColl.Count; i++)
                {
                    _data.SourceProcessData.Add(setpointColl[i]);
                }
            }
            else
            {
                var setpointColl = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                for (int setpointIndex = 0; setpointIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; setpointIndex++)
                {
                    var setPointData = new FLOWTachometersVortexMeters_SetPointData(_data);
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[setpointIndex].SetValue;
                    setPointData.SequenceNumber = setpointIndex + 1;

                    for (int cycleIndex = 0; cycleIndex < times; cycleIndex++)
                    {
                        var group = header.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                        // Outside the ISO 17025 one-way case, each cycle pairs the Up reading with
                        // the Down reading at the same set value.
                        var upPoint = group.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        var downPoint = group.Where(t => t.ProcessDirection == ProcessDirection.Down && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        // When a cycle has no Down reading, for example in a one-way run under
                        // another standard, the descending fields reuse the Up reading, so Asc and
                        // Desc come out equal.
                        if (downPoint == null)
                            downPoint = upPoint;

                        Initialize_ProgressPointData(upPoint);
                        Initialize_ProgressPointData(downPoint);

                        var pointData = new FLOWTachometersVortexMeters_SingleCyclePointData(_data);
                        pointData.SequenceNumber = setpointIndex + 1;
                        pointData.SetPoint = setPointData.SetPoint;
                        pointData.AscRefValue = upPoint.InputValue;
                        pointData.AscRefValueStr = DecimalDigitsRound.Round(pointData.AscRefValue, _data.ReferenceDecimalDigits);
                        pointData.AscUUTValue = upPoint.OutputValue;
                        pointData.AscUUTValueStr = DecimalDigitsRound.Round(pointData.AscUUTValue, _data.UUTDecimalDigits);

                        pointData.DescRefValue = downPoint.InputValue;
                        pointData.DescRefValueStr = DecimalDigitsRound.Round(pointData.DescRefValue, _data.ReferenceDecimalDigits);
                        pointData.DescUUTValue = downPoint.OutputValue;
                        pointData.DescUUTValueStr = DecimalDigitsRound.Round(pointData.DescUUTValue, _data.UUTDecimalDigits);
                        setPointData.SetPointDataList.Add(pointData);
                    } // end for
                    setpointColl.Add(setPointData);
                } // end for
                for (int i = 0; i < setpointColl.Count; i++)
                {
                    _data.SourceProcessData.Add(setpointColl[i]);
                }
            }


            // Called only after SourceProcessData holds every set point.
            _data.AssignmentData();

            return _data;
        }

        #endregion

        #region 流量积算器
        /// <summary>
        /// Each repeat becomes one set point with a single reading, so SetPointNumber equals
        /// Repeats and Cycles is fixed at 1. For example, Repeats 3 gives three profile points,
        /// each at the UUT's PulseValue in Hz, and three set points.
        /// </summary>
        Process_FLOW_VolumeTotalizers_TestData Initialize_FlowVT(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DIFlowIntegrator instrumentInfo)
        {
            var _profile = new FLOWVolumeTotalizersCalibrationProfile();
            // Precondition: UUTInfo must be a FLOWVolumeTotalizersGaugeInfo, because
            // _info.PulseValue is read for every profile point.
            var _info = calibrationRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            // The UUT configuration is the stored default for this UUT type, not one built from
            // the imported result.
            _profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

            int deciamls = instrumentInfo.Decimals;
            List<DITPoint> testPoints = null;
            if (instrumentResultData.TestInfo != null)
            {
                testPoints = instrumentResultData.TestInfo.ProcessSetting.TestPointList;
            }
            // Repeats supplies both the set point count here and the loop count below.
            _profile.SetPointNumber = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            _profile.NegativeSetPointNumber = 0;
            _profile.Cycles = 1;

            _profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < _profile.SetPointNumber; i++)
            {
                _profile.Points.Add(new CalibrationPointInfo { SetPoint = _info.PulseValue, Unit = "Hz" });
            }

            var _data = new Process_FLOW_VolumeTotalizers_TestData(_info, _profile, new AccuracyGradesSetting());

            _data.SourceProcessData.Clear();
            var _source_PointData = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();
            int times = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            var header = instrumentResultData.ResultData.ProcessPointList;
            for (int cycleIndex = 0; cycleIndex < times; cycleIndex++)
            {
                // Result points are grouped by zero-based repeat index, one group per set point.
                var group = header.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                var _set_pointData = new FLOWVolumeTotalizers_SetPointData(_data);
                // The set value comes from the first result point of the whole list, not of this
                // group, so every set point gets the same value.
                _set_pointData.SetPoint = header.ResultPoints.FirstOrDefault().SetValue;

                // Only the Up-direction reading in the repeat is used; when several match, the
                // first one is taken.
                var pointItem = group.Where(t => t.ProcessDirection == ProcessDirection.Up).FirstOrDefault();
                Initialize_ProgressPointData(pointItem);

                // The set point's sequence number is the repeat number (1, 2, 3 ...). The
                // reading's number stays 1 because each set point holds one cycle.
                _set_pointData.SequenceNumber = cycleIndex + 1;
                var _pointData = new FLOWVolumeTotalizers_SingleCyclePointData(_data);
                _pointData.SequenceNumber = 1;
                _pointData.SetPoint = _set_pointData.SetPoint;
                // The reference value is the result point's SetValue, not its InputValue as in
                // Initialize_FlowTV. Only ascending fields are filled.
                _pointData.AscRefValue = pointItem.SetValue;
                _pointData.AscRefValueStr = DecimalDigitsRound.Round(_pointData.AscRefValue, _data.ReferenceDecimalDigits);
                _pointData.AscUUTValue = pointItem.OutputValue;
                _pointData.AscUUTValueStr = DecimalDigitsRound.Round(_pointData.AscUUTValue, _data.UUTDecimalDigits);
                _set_pointData.SetPointDataList.Add(_pointData);

                _source_PointData.Add(_set_pointData);
            } // end for
            for (int i = 0; i < _source_PointData.Count; i++)
            {
                _data.SourceProcessData.Add(_source_PointData[i]);
            }

            return _data;
        }
        #endregion
        #endregion


        #region 子方法
        /// <summary>
        /// 初始化 calibrationRecord 属性
        /// </summary>
        /// <param name="task"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="asLeftResultInfo"></param>
        /// <param name="asFoundResultInfo"></param>
        internal void Initialize_CommonRecord(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            #region 初始化一些通用数据
            // 实验室
            CalibrationLabInfo labInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier
                (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.NewUserID);

            // Atmosphere comes from global settings, while temperature and humidity come from the
            // imported result.
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            // 大气压
            calibrationInfo.Atmosphere = Cal2.DataAccess.GlobalDAO.GetAtmosphereValue();
            // 大气压-单位
            calibrationInfo.AtmosphereUnit = Cal2.DataAccess.GlobalDAO.GetAtmosphereUnit();

            // 校验人
            calibrationInfo.Verifier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.UserName;

            // The as-left result is preferred; the as-found result is used only when no as-left
            // result is given. With neither, the environment and date fields stay unset here.
            DITResultInfo resultInfo = asLeftResultInfo == null ? asFoundResultInfo : asLeftResultInfo;
            if (resultInfo != null)
            {
                // 日期  以校验日期为主
                calibrationInfo.CalibrationDate = resultInfo.ExecuteDateTime;

                // 温度
                calibrationInfo.Temperature = resultInfo.Temperature.ToString();

                // 温度单位
                calibrationInfo.TemperatureUnit = Selbera.Domain.Unit.Parse(resultInfo.TempUnitID).Display;

                // 湿度
                calibrationInfo.Humidity = resultInfo.Humidity.ToString();
            }
            // 校验日期
            calibrationInfo.VerificationDate = null;

            // 实验室
            calibrationInfo.LabInfo = labInfo;

            // 校准周期 默认为12
            calibrationInfo.CalIntervalValue = 12;

            // 送校日期
            calibrationInfo.ReceivedDate = null;

            // 校准周期的单位 默认为月
            calibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;

            // Later lines write through calibrationRecord.CalibrationInfo, which is this same
            // object.
            calibrationRecord.CalibrationInfo = calibrationInfo;
            #endregion

            calibrationRecord.DataSource = CalRecordDataSource.Calibrator;
            calibrationRecord.IsCalibratorImportingData = true;
            // The device list is replaced with an empty collection before any standards are added,
            // so a repeated call does not keep devices from an earlier one.
            calibrationRecord.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
            // Standards are added in a fixed order: as-left input, as-left output, as-found input,
            // then as-found output. Because AddLabDevices skips serials already in the list, a
            // standard used in both runs is kept from its as-left entry.
            if (asLeftResultInfo != null && asLeftResultInfo.InputStandards != null &&  asLeftResultInfo.InputStandards.Count() > 0)
            {
                //加入参考过程信号源
                AddLabDevices(calibrationRecord, asLeftResultInfo.InputStandards);
            }

            if (asLeftResultInfo != null && asLeftResultInfo.OutputStandards != null && asLeftResultInfo.OutputStandards.Count() > 0)
            {
                //加入被校过程信号源.
                AddLabDevices(calibrationRecord, asLeftResultInfo.OutputStandards);
            }

            if (asFoundResultInfo != null && asFoundResultInfo.InputStandards != null && asFoundResultInfo.InputStandards.Count() > 0)
            {
                //加入参考过程信号源
                AddLabDevices(calibrationRecord, asFoundResultInfo.InputStandards);
            }

            if (asFoundResultInfo != null && asFoundResultInfo.OutputStandards != null && asFoundResultInfo.OutputStandards.Count() > 0)
            {
                //加入被校过程信号源
                AddLabDevices(calibrationRecord, asFoundResultInfo.OutputStandards);
            }

            // The business type defaults to Calibration and switches to Verification only when the
            // product's company setting matches the value tested below.
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            if (ACalProductInfo.Company == CompanyName.DravoTro)
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            }

            // With both results present, RecordID joins the last 16 characters of each ID's
            // 32-digit uppercase "N" form, as-left first, giving 32 characters.
            if (asLeftResultInfo != null && asFoundResultInfo != null)
            {
                // 记录Record id
                calibrationRecord.RecordID = asLeftResultInfo.ID.ToString("N").ToUpper().Substring(16) + asFoundResultInfo.ID.ToString("N").ToUpper().Substring(16);
            }
            else
            {
                // Precondition: at least one result must be non-null, or this dereference throws.
                // The date set here comes from the same result chosen above, and RecordID is that
                // result's full 32-character ID.
                DITResultInfo tempResultInfo = asLeftResultInfo == null ? asFoundResultInfo : asLeftResultInfo;
                calibrationRecord.CalibrationInfo.CalibrationDate = tempResultInfo.ExecuteDateTime;
                // 记录Record id
                calibrationRecord.RecordID = tempResultInfo.ID.ToString("N").ToUpper();
            }
        }

        /// <summary>
        /// For each standard, the serial used is the module serial when one is present; otherwise
        /// it is the calibrator serial. Each kind is paired with its own fixed device-type ID
        /// string.
        /// </summary>
        internal void AddLabDevices(CalibrationRecord calibrationRecord, DITStandardInfo[] standards)
        {
            foreach (var item in standards)
            {
                // An empty or null module serial means the standard is the calibrator itself, so
                // the calibrator serial is used with an empty range.
                if (string.IsNullOrEmpty(item.ModuleSN))
                {
                    var impDevice = AddLabDevice(item.CalibratorSN, "1E6F244B9E374C3D93F384E6D1DCEC36", "");//MULTIFUNCTION_PROCESS_CALIBRATOR_ID
                    if (impDevice != null)
                    {
                        // A device is skipped when AddLabDevice returns null, or when the list
                        // already holds a device whose DeviceNo equals this serial. This keeps
                        // each serial once even if it appears in several standards.
                        if (calibrationRecord.CalibrationInfo.CalibrationDeviceList.Where(p => p.DeviceNo == item.CalibratorSN).FirstOrDefault() == null)
                        {
                            calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(impDevice);
                        }
                    }
                }
                else
                {
                    // Module standards also pass the module's range to AddLabDevice, and the
                    // duplicate check below uses the module serial.
                    var impDevice = AddLabDevice(item.ModuleSN, "58F21A57C1F748F9A6AD133A2FBD8472", item.ModuleRange);//MODULE_ID
                    if (impDevice != null)
                    {
                        if (calibrationRecord.CalibrationInfo.CalibrationDeviceList.Where(p => p.DeviceNo == item.ModuleSN).FirstOrDefault() == null)
                        {
                            calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(impDevice);
                        }
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
