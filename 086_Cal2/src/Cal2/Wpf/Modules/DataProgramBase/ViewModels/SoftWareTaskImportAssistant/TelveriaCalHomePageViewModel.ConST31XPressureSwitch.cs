/*
 * Turns one imported pressure-switch calibration task and its UUT into a CalibrationRecord, or
 * returns null when required numbers are missing or the conversion throws. It first parses the
 * task's set point, input limits and tolerance strings and reads the deadband limits from the UUT,
 * then fills calibration info: environment, verifier, lab, reference device, profile-driven
 * calibration items, accuracy, interval, due date and industry norms. It then builds one switch
 * calibration point and a one-point profile, and fills as-found and as-left ISO17025 test data
 * with one set-point entry per cycle from the task's up and down reading lists. Data for a phase
 * that was not executed is dropped, the remaining data is calculated, and the record's result
 * comes from the as-left data when present, otherwise from the as-found data. Along the way it may
 * save a new lab device and persist an extended custom accuracy list.
 */
using Telveria.FW.Common;
using Telveria.FW.DAO;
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
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// The result is null when any required string fails to parse, when the UUT lacks an output
        /// signal URV or LRV, or when anything in the outer try throws, so callers get null in all
        /// of these cases.
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord ConvertConST31XPressureSwitchTaskData(IXVOTRACalTask task, UUT u)
        {
            try
            {
                double _SetPoint;
                // Each parse must succeed before anything is built, so on an early null return no
                // lab device or accuracy setting has been saved yet.
                if (!DataConverter.ICStringToDouble(task.UUTData.SetPointNativeString, out _SetPoint)) return null;
                double _UpLimit;
                if (!DataConverter.ICStringToDouble(task.UUTData.InputMaxNativeString, out _UpLimit)) return null;
                double _LowLimit;
                if (!DataConverter.ICStringToDouble(task.UUTData.InputMinNativeString, out _LowLimit)) return null;

                // The deadband limits come from the UUT's output signal range, not from the task,
                // and later become DeadBandMax and DeadBandMin of the calibration point.
                double _DeadbandUpLimit = 0;
                if (u.OutputSignalURV.HasValue)
                    _DeadbandUpLimit = u.OutputSignalURV.Value;
                else
                    return null;

                double _DeadbandLowLimit = 0;
                if (u.OutputSignalLRV.HasValue)
                    _DeadbandLowLimit = u.OutputSignalLRV.Value;
                else
                    return null;

                double _Tolerance;
                if (!DataConverter.ICStringToDouble(task.UUTData.ToleranceNativeValue, out _Tolerance)) return null;

                // _SetPointCount is 3 when the as-found up list or the as-left down list holds
                // more than two readings, and otherwise 0, in which case both phase loops add no
                // entries. For example, 3 as-found up readings and 2 as-left down readings give 3
                // entries for each executed phase.
                int _SetPointCount = 0;
                if (task.AsFoundUpProcessList.Count > 2 || task.AsLeftDownProcessList.Count > 2)
                {
                    _SetPointCount = 3;
                }

                // UUTInfo is a PressureSwitchInfo here, and the later "as PressureSwitchInfo"
                // casts rely on this.
                CalibrationRecord calibrationRecord = new CalibrationRecord();
                calibrationRecord.UUTInfo = new PressureSwitchInfo(u);
                calibrationRecord.DataSource = CalRecordDataSource.Calibrator;
                
                #region Instruments Setting

                //Environment
                calibrationRecord.CalibrationInfo = new CalibrationInfo();
                // This date is later the base for the due date, so it must be set before the
                // interval step.
                calibrationRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                calibrationRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                calibrationRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmosphere value and unit come from global settings, because the task does not
                // supply them.
                calibrationRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                calibrationRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                // The default lab is looked up by the logged-in user's id, while Verifier takes
                // the user name.
                CalibrationLabInfo defautLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                calibrationRecord.CalibrationInfo.LabInfo = defautLab;

                // The reference device is matched by the task's reference serial number, and a new
                // LabDevice is created and saved only when no match exists.
                LabDevice caldevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    if (caldevice == null)
                    {
                        string strManufacturer = "";
                        string NewCategoryName = "";
                        string strModel = NewCategoryName;
                        // Name, model and manufacturer come from a fixed system device entry, each
                        // only when non-empty; otherwise the new device keeps empty strings.
                        ConfigurableDevice device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName)) NewCategoryName = device.DeviceName;
                            if (!string.IsNullOrEmpty(device.DeviceModel)) strModel = device.DeviceModel;
                            if (!string.IsNullOrEmpty(device.Manufacturer)) strManufacturer = device.Manufacturer;
                        }
                        IApp app = Application.Current as IApp;
                        // A new device gets a 12-month cyclic calibration interval, category "1",
                        // the task's serial number as DeviceNo, and the application's login user
                        // as operator.
                        caldevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = Cal2.DomainModel.Common.CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = strManufacturer,
                            CreateDate = System.DateTime.Now,
                            UpdateDate = System.DateTime.Now,
                            DeviceName = NewCategoryName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = strModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        LabDeviceDAO.Save(caldevice);
                    }
                }
                catch
                {
                }

                // caldevice is null only when no match was found and creation threw before the
                // assignment; then the record gets no calibration device list.
                if (caldevice != null)
                {
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(caldevice);
                }

                // The default profile for the UUT type is initialized and has its item settings
                // loaded, and only after both calls is its CalibrationItemList copied into
                // CalibrationItemConfig.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>()
                   {
                       calibrationRecord.UUTConfiguration
                   });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>()
                   {
                       calibrationRecord.UUTConfiguration
                   });

                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList; ;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;
                // FSPercent is the UUT tolerance span rounded to 7 decimal digits, and AccuracyStr
                // is its text form; without a tolerance span both keep their defaults.
                if (u.ToleranceSpan.HasValue)
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)u.ToleranceSpan.Value, 7);
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();
                }
                try
                {
                    // First throws when no AccuracyList entry lies within 0.00001 of FSPercent, so
                    // the catch block is the not-found branch. For example, FSPercent 0.25 with
                    // 0.25 in the list saves nothing.
                    double listresult = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    //如果没找到精度，则插入自定义精度，并从新生成自定义精度列表
                    if (u.ToleranceSpan.HasValue)
                    {
                        // The whole custom list, joined with ":", is written to the CalSettings
                        // section under CustomAccuracyList for PressureSwitch and saved at once.
                        GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                        var sys = new SystemSetDAO("", "CalSettings");
                        sys.SetValue("", "CalSettings", "CustomAccuracyList", "PressureSwitch", DataConverter.JoinWithIC(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        sys.Save();
                    }
                }

                // Resolution is copied only when the UUT has one.
                if (u.Resolution.HasValue)
                {
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = u.Resolution.Value;
                }
                // The record number must be set before the record is returned, and the task is
                // passed along for it.
                SetRecordNo(calibrationRecord, task);//设置文件序列号
                // Both interval fields stay null when the UUT has no interval, which also skips
                // the due date below.
                calibrationRecord.CalibrationInfo.CalIntervalValue = u.CalInterval.HasValue == false ? null : (int?)u.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType.HasValue == false ? null : (int?)u.CalIntervalDateType;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);


                //Calibration Item Information 校准项
                if ((calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0))
                {
                    // The first industry norm supplies the record's code and name, while every
                    // norm is wrapped into IndustryNormList; a null or empty norm collection
                    // leaves these fields unset.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm sin = new SerializableIndustryNorm(norm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(sin);
                    }
                }
 
                //Job Information
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

                //Control Static
                calibrationRecord.JJGCalibrationMode = false;

                //UUTInfo
                (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = task.SwitchTripType == ADT22XSwitchTripType.High ? PressureSwitchTripType.High : PressureSwitchTripType.Low;

                #endregion

                #region CalibrationPoint

                // This single point is shared by the profile and by every set-point entry of both
                // phases.
                SwitchCalibrationPointInfo _Point = new SwitchCalibrationPointInfo();
                _Point.Unit = task.UUTData.InputUnitName;
                _Point.SetPoint = _SetPoint;
                // _Point.SetPoint ends as _SetPoint rounded to 7 decimal digits.
                _Point.SetPoint = DecimalDigitsRound.RoundDouble45(_Point.SetPoint, 7);
                // A High trip type maps to High, and any other value maps to Low.
                _Point.Type = task.SwitchTripType == ADT22XSwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                _Point.DeadBandMin = _DeadbandLowLimit;
                _Point.DeadBandMax = _DeadbandUpLimit;

                #endregion

                #region Calibration Profile

                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
                // The profile range is set only when the UUT has both input limits and a non-empty
                // unit name.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profile.Range = new PressureRange(u.InputSignalLRV.Value, u.InputSignalURV.Value, Unit.GetUnit(u.InputSignalUnit));
                }
                profile.IsTapping = false;
                // The profile declares one set point and one cycle, while the CycleIndex values 1
                // to 3 below come from _SetPointCount.
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                profile.Cycles = 1;
                profile.Points.Add(_Point);

                #endregion

                #region Test Data

                // Both phases start from the same UUTInfo, profile and digital pressure gauge
                // accuracy, and unused phases are dropped after filling.
                calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                // A phase counts as done only when its state is exactly Executed.
                bool IsASFoundChecked = (task.IsCalibratedAsFound == TaskExecuteState.Executed);//是否进行了asfound校准
                bool IsASLeftChecked = (task.IsCalibratedAsLeft == TaskExecuteState.Executed);//是否进行了asleft校准

                var asFoundPointList = new ObservableCollection<PressureSwitchSetPointData>();
                var asLeftPointList = new ObservableCollection<PressureSwitchSetPointData>();

                // The non-short-circuit & evaluates both operands, but with bools the result
                // equals &&: entries are added only for ISO17025 profiles in executed phases.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 & IsASFoundChecked)
                {
                    for (int i = 0; i < _SetPointCount; i++)
                    {
                        ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, _Point);
                        // CycleIndex runs from 1, and SequenceNumber stays 1 because the profile
                        // has one set point.
                        setPointData.CycleIndex = i + 1;
                        setPointData.SequenceNumber = 1;
                        setPointData.SetPoint = _SetPoint;
                        // The raw set point is replaced by the rounded point value, so each entry
                        // matches _Point.SetPoint.
                        setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(_Point.SetPoint, 7);
                        // The task's parsed tolerance is applied only when the UUT has a tolerance
                        // span.
                        if (u.ToleranceSpan.HasValue) setPointData.SetPointTolerance = _Tolerance;
                        setPointData.CalibrationPoint = _Point;
                        //检定数据设置

                        double value = double.NaN;
                        // The as-found loop reads index i of AsFoundDownProcessList as well, and
                        // the count test above only checked the as-found up list and the as-left
                        // down list. A reading missing from a shorter list is stored as NaN.
                        if (i < task.AsFoundUpProcessList.Count && DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out value))
                            setPointData.SetValue = value;
                        else
                            setPointData.SetValue = double.NaN;
                        // The reset reading comes from the down list at the same index as the set
                        // reading.
                        if (i < task.AsFoundDownProcessList.Count && DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out value))
                            setPointData.ResetValue = value;
                        else
                            setPointData.ResetValue = double.NaN;

                        (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                    }

                }
                // The as-left loop mirrors the as-found one but reads the as-left up and down
                // lists.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 & IsASLeftChecked)
                {
                    for (int i = 0; i < _SetPointCount; i++)
                    {
                        ISO17025_PressureSwitchSetPointData setPointData = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, _Point);
                        setPointData.CycleIndex = i + 1;
                        setPointData.SequenceNumber = 1;
                        setPointData.SetPoint = _SetPoint;
                        setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(_Point.SetPoint, 7);
                        if (u.ToleranceSpan.HasValue) setPointData.SetPointTolerance = _Tolerance;
                        setPointData.CalibrationPoint = _Point;
                        //检定数据设置
                        double value = double.NaN;
                        // Both lists are bounds-checked, so a shorter as-left up list yields NaN
                        // rather than an exception.
                        if (i < task.AsLeftUpProcessList.Count && DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out value))
                            setPointData.SetValue = value;
                        else
                            setPointData.SetValue = double.NaN;
                        if (i < task.AsLeftDownProcessList.Count && DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out value))
                            setPointData.ResetValue = value;
                        else
                            setPointData.ResetValue = double.NaN;
                        (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(setPointData);
                    }
                }
                // Nulling happens after both loops, so the returned record carries test data only
                // for executed phases.
                if (!IsASLeftChecked)
                {
                    calibrationRecord.AsLeftData = null;
                }
                if (!IsASFoundChecked)
                {
                    calibrationRecord.AsFoundData = null;
                }

                // A failing calculation is logged and the record is still returned, possibly
                // without a calibration result.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        // When both phases exist, the as-left result overwrites the as-found
                        // result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion
                
                return calibrationRecord;
            }
            catch (Exception ex)
            {
                // The failure message is queued through DispatcherBeginInvoke with the task name
                // and localized text, and the exception is logged after the message is queued.
                DispatcherBeginInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                    });
                Cal2Logger.Instance.Exception(ex);
                // Returning null here matches the early parse failures, so callers see the same
                // null for both.
                return null;
            }
        }
    }
}
