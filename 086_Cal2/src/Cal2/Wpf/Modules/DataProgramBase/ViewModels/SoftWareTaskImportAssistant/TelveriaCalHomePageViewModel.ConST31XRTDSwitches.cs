/*
 * Converts one RTD switch calibration task read from a calibrator into a CalibrationRecord, or
 * returns null after telling the user the import failed. The record header is built first: dates,
 * environment values, verifier, laboratory, calibration interval and due date, the default UUT
 * profile with its calibration items, and any industry norms. Next comes a single-set-point switch
 * profile with one point per reading row. As-found and as-left test data are then filled from the
 * task's up (set) and down (reset) reading lists, but only for phases whose state is Executed.
 * Each remaining phase is calculated, and its result becomes the record's calibration result.
 * GetValidPointCount supplies the row count by skipping "------" placeholder entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.ConST811;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Newtonsoft.Json;
using System.ComponentModel.Composition;
using Telveria.FW.Machine.Base;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 将RTD开关任务数据转化为CalibrationRecord对象
        /// </summary>
        private CalibrationRecord ConvertConST31XRTDSwitchesTaskData(IXVOTRACalTask task, UUT u)
        {
            // When the flag is on, the raw task is written as JSON before any conversion, so the
            // file exists even if conversion later fails; File.WriteAllText overwrites the
            // previous file on every call.
            if (IsNeedCreatJsonDataFile)
            {
                string jsonStr = JsonConvert.SerializeObject(task);
                File.WriteAllText(DefaultJsonDataFilePath, jsonStr, Encoding.UTF8);
            }
            CalibrationRecord registeredData;
            try
            {
                registeredData = new CalibrationRecord();
                registeredData.UUTInfo = new RTDSwitchesGaugeInfo(u);
                //1. 填充CalibrationRecord的Header部分信息
                //设置CalibrationRecord的DataSource属性
                registeredData.DataSource = CalRecordDataSource.Calibrator;
                //设置CalibrationRecord的CalibrationInfo属性
                //设置CalibrationInfo 的CalibrationDate属性
                registeredData.CalibrationInfo = new CalibrationInfo();
                // The calibration date chosen here is also the start date for the due-date
                // calculation further down, so it must be set first.
                registeredData.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                //设置CalibrationInfo 的Temperature属性
                registeredData.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                //设置CalibrationInfo 的Humidity属性
                registeredData.CalibrationInfo.Humidity = task.Humidity.ToString();
                //设置CalibrationInfo 的Atmosphere属性
                registeredData.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                //设置CalibrationInfo 的AtmosphereUnit属性
                registeredData.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                //设置CalibrationInfo 的Verifier属性
                registeredData.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                //设置CalibrationInfo 的LabInfo属性
                CalibrationLabInfo defaultLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // The laboratory is looked up by the logged-in user's id, while the verifier name
                // comes from the same user's UserName.
                registeredData.CalibrationInfo.LabInfo = defaultLab;
                //设置CalibrationInfo 的RecordNo属性
                SetRecordNo(registeredData, task);
                //设置CalibrationInfo 的CalIntervalValue属性
                registeredData.CalibrationInfo.CalIntervalValue = (int?)u.CalInterval;
                //设置CalibrationInfo 的CalIntervalDateType属性
                registeredData.CalibrationInfo.CalIntervalDateType = (int?)u.CalIntervalDateType;
                //初始化CalibrationInfo 的CalIntervalTypes属性
                registeredData.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                //设置CalibrationInfo 的DueDate属性
                if (registeredData.CalibrationInfo.CalIntervalValue.HasValue)
                    registeredData.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(registeredData.CalibrationInfo.CalibrationDate, registeredData.CalibrationInfo.CalIntervalValue.Value, registeredData.CalibrationInfo.CalIntervalDateTypeObject);
                //设置校准记录的UUTConfiguration属性
                registeredData.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(registeredData.UUTInfo.UUTType);
                //处理NormLimitCalItemsList还有DefaultCalItemsList
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { registeredData.UUTConfiguration });
                // Both helpers are given the same single profile wrapped in a collection, and the
                // calibration item list copied on the next lines is read from that profile after
                // both calls, so they must run before that copy.
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { registeredData.UUTConfiguration }, null);
                //设置CalibrationInfo的校准项目配置列表属性
                registeredData.CalibrationInfo.CalibrationItemConfig = registeredData.UUTConfiguration.CalibrationItemList;
                //设置CalibrationInfo的工业规范信息
                if (registeredData.UUTConfiguration.IndustryNorms != null && registeredData.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first norm supplies the primary code and name, and the full list is then
                    // copied as serializable wrappers; a profile with no norms leaves all three
                    // fields unset.
                    registeredData.CalibrationInfo.IndustryNormCode = registeredData.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    registeredData.CalibrationInfo.IndustryNormName = registeredData.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    registeredData.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var norm in registeredData.UUTConfiguration.IndustryNorms)
                    {
                        var serializableIndustryNorm = new SerializableIndustryNorm(norm);
                        registeredData.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }
                //设置校准类型
                registeredData.CalibrationInfo.BusinessType = BusinessType.Calibration;
                //设置程序JJG校准方式与否
                registeredData.JJGCalibrationMode = true;

                //2. 填充CalibrationRecord的CalibrationProfile部分信息
                var calProfile = new RTDSwitchesCalibrationProfile();
                // The range is set only when both limits and the unit are present; otherwise the
                // profile's Range keeps its default.
                if (u.InputSignalLRV.HasValue
                    && u.InputSignalURV.HasValue
                    && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    calProfile.Range = new Cal2.MetrologyBase.PressureRange((double)u.InputSignalLRV.Value, (double)u.InputSignalURV.Value, u.InputSignalUnit);
                }
                // The switch profile always uses one cycle, one set point and symmetric division,
                // which matches the single-cycle loops that fill the readings below.
                calProfile.Cycles = 1;
                calProfile.SetPointNumber = 1;
                calProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                ObservableCollection<CalibrationPointInfo> pointList = new ObservableCollection<CalibrationPointInfo>();

                // A phase takes part only when its state is exactly Executed; every other state
                // excludes that phase's lists from counting, filling and calculation.
                bool aFd = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool aLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed;
                //每组数据的数量有肯能不同，我们取每组数居数量的值，取所有组里面数量值最大的那个
                int count = 0;
                // The counts are gathered only from the lists of executed phases. For example,
                // as-found up ["1.2","1.3","------"] gives 2 and as-found down ["1.1","1.2","1.4"]
                // gives 3, so with only as-found executed the row count is 3.
                var calPointCount = new List<int>();
                if (aFd && aLeft)
                {
                    calPointCount.Add(GetValidPointCount(task.AsFoundUpProcessList));
                    calPointCount.Add(GetValidPointCount(task.AsFoundDownProcessList));
                    calPointCount.Add(GetValidPointCount(task.AsLeftUpProcessList));
                    calPointCount.Add(GetValidPointCount(task.AsLeftDownProcessList));
                }
                if (aFd && !aLeft)
                {
                    calPointCount.Add(GetValidPointCount(task.AsFoundUpProcessList));
                    calPointCount.Add(GetValidPointCount(task.AsFoundDownProcessList));
                }
                if (!aFd && aLeft)
                {
                    calPointCount.Add(GetValidPointCount(task.AsLeftUpProcessList));
                    calPointCount.Add(GetValidPointCount(task.AsLeftDownProcessList));
                }
                // If neither phase is Executed the list is empty and Max throws
                // InvalidOperationException. The outer catch handles it: the user sees the failure
                // message and the method returns null.
                count = calPointCount.Max();

                for (int i = 0; i < count; i++)
                {
                    // Each point uses the first entry of CalPointsList as its set point, so every
                    // row describes the same switch point. The deadband limits are rounded to the
                    // task's tolerance decimals, a High trip maps to High and anything else to
                    // Low, and Open maps to AlwaysOpen while any other state maps to AlwaysClose.
                    pointList.Add(new Pro_SwitchCalibrationPointInfo()
                    {
                        SetPoint = task.CalPointsList.First(),
                        SequenceNumber = i + 1,
                        Unit = task.UUTData.InputUnitName,
                        DeadBandMin = DecimalDigitsRound.RoundDouble45((double)task.SwitchDeadbandMin, task.ToleranceDecimals),
                        DeadBandMax = DecimalDigitsRound.RoundDouble45((double)task.SwitchDeadbandMax, task.ToleranceDecimals),
                        Type = task.SwitchTripType == ADT22XSwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low,
                        SwitchState = task.SwitchSetState == SwitchState.Open ? SwitchSettingState.AlwaysOpen : SwitchSettingState.AlwaysClose
                    });
                }


                // The test data objects constructed next receive this profile, so the points have
                // to be assigned to it before they are built.
                calProfile.Points = pointList;
                // Both phases are built on the same calProfile and get empty SourceProcessData
                // collections, so the fill loops below can add rows without a null check.
                registeredData.AsFoundData = new Process_RTD_Switches_TestData(registeredData.UUTInfo as DigitalPressureGaugeInfo, calProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (registeredData.AsFoundData as Process_RTD_Switches_TestData).SourceProcessData = new ObservableCollection<RTDSwitches_SetPointData>();
                registeredData.AsLeftData = new Process_RTD_Switches_TestData(registeredData.UUTInfo as DigitalPressureGaugeInfo, calProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (registeredData.AsLeftData as Process_RTD_Switches_TestData).SourceProcessData = new ObservableCollection<RTDSwitches_SetPointData>();
                if (u.Resolution.HasValue)
                {
                    // The digit count comes from the UUT resolution. The reference gets one digit
                    // more, so if the UUT count is 2 the reference count is 3. Without a
                    // resolution both keep their defaults.
                    registeredData.AsFoundData.UUTDecimalDigits = registeredData.AsLeftData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution);
                    registeredData.AsFoundData.ReferenceDecimalDigits = registeredData.AsLeftData.ReferenceDecimalDigits = registeredData.AsFoundData.UUTDecimalDigits + 1;
                }

                //设置校准设备的相关信息
                LabDevice standardRefer = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                #region 搞一个默认的设备

                try
                {
                    // No lab device matched, so a new one is created and saved under a fixed
                    // system device id. It gets a 12-month interval, and its name, model and
                    // manufacturer come from that catalog device or stay empty strings.
                    if (standardRefer == null)
                    {

                        string manufacturer = "";
                        string name = "";
                        string model = "";

                        var device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName)) name = device.DeviceName;
                            if (!string.IsNullOrEmpty(device.DeviceModel)) model = device.DeviceModel;
                            if (!string.IsNullOrEmpty(device.Manufacturer)) manufacturer = device.Manufacturer;
                        }
                        // If Application.Current is not an IApp, app is null and reading LoginUser
                        // throws inside this try.
                        var app = Application.Current as IApp;
                        standardRefer = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = name,
                            IsCycleCal = true,//都能当作循环设备
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // Any exception in this block is discarded. If it occurs before the new
                        // device is assigned, standardRefer stays null and the record gets no
                        // device list.
                        LabDeviceDAO.Save(standardRefer);
                    }

                }
                catch
                {
                    //ignore
                }

                #endregion

                // The device list is created only when a device was found or built, so the record
                // may have no calibration devices.
                if (standardRefer != null)
                {
                    registeredData.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    registeredData.CalibrationInfo.CalibrationDeviceList.Add(standardRefer);
                }
                // These flags test whether the first up and down entries are non-empty, using the
                // as-left lists when as-found was not executed. Indexing [0] on an empty list
                // throws and ends in the outer catch.
                var hasAsFoundUpPointValues = false;
                if (aFd)
                {
                    hasAsFoundUpPointValues = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (aLeft)
                {
                    hasAsFoundUpPointValues = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }

                var hasAsFoundDownPointValues = false;
                if (aFd)
                {
                    hasAsFoundDownPointValues = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (aLeft)
                {
                    hasAsFoundDownPointValues = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }
                var isAlarmPointValues = !hasAsFoundUpPointValues || !hasAsFoundDownPointValues;

                #region 添加设定值；测试数据

                // Each as-found row pairs the rounded set point with one cycle holding the up
                // reading as SetValue and the down reading as ResetValue.
                if (aFd)
                {

                    // Index i runs to the largest valid count but reads raw list positions, so a
                    // "------" entry at position i takes the failed-parse path for that reading.
                    for (int i = 0; i < count; ++i)
                    {
                        var processData = new RTDSwitches_SetPointData(registeredData.AsFoundData);
                        processData.SequenceNumber = i + 1;
                        processData.SetPoint = task.CalPointsList[0];
                        // The set point is rounded to 7 decimals, a fixed precision that does not
                        // depend on the UUT digits.
                        processData.SetPoint = DecimalDigitsRound.RoundDouble45(processData.SetPoint, 7);

                        var pointData = new CalibrationPointInfo();
                        pointData.SequenceNumber = i + 1;
                        pointData.Unit = task.UUTData.InputUnitName;
                        pointData.SetPoint = task.CalPointsList[0];
                        pointData.SetPoint = DecimalDigitsRound.RoundDouble45(pointData.SetPoint, 7);

                        var cycleNumber = 1;
                        for (int j = 0; j < cycleNumber; ++j)
                        {
                            var SetpointData = new RTDSwitches_SingleCyclePointData(registeredData.AsFoundData, pointData);
                            SetpointData.SequenceNumber = pointData.SequenceNumber;
                            // CycleIndex is given cycleNumber, which is 1, so every single-cycle
                            // entry is numbered 1 rather than by j.
                            SetpointData.CycleIndex = cycleNumber;
                            SetpointData.CalibrationPoint = pointData;
                            var valueStr = double.NaN;
                            // A reading that converts becomes SetValue plus a display string
                            // rounded to the as-found UUT digits; one that fails is stored as NaN
                            // and gets no display string.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out valueStr))
                            {
                                SetpointData.SetValue = valueStr;
                                SetpointData.SetValueStr = DecimalDigitsRound.Round(SetpointData.SetValue, registeredData.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                SetpointData.SetValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out valueStr))
                            {
                                SetpointData.ResetValue = valueStr;
                                SetpointData.ResetValueStr = DecimalDigitsRound.Round(SetpointData.ResetValue, registeredData.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                SetpointData.ResetValue = double.NaN;
                            // The local pointData is replaced here by the profile point with the
                            // same index, so each cycle entry refers to the point that carries the
                            // deadband, trip type and switch state.
                            SetpointData.CalibrationPoint = calProfile.Points[i];
                            processData.SetPointDataList.Add(SetpointData);
                        }
                        (registeredData.AsFoundData as Process_RTD_Switches_TestData).SourceProcessData.Add(processData);
                    }
                }
                // The as-left fill mirrors the as-found one, using the as-left lists and the
                // as-left UUT digits.
                if (aLeft)
                {

                    for (int i = 0; i < count; ++i)
                    {
                        var processData = new RTDSwitches_SetPointData(registeredData.AsLeftData);
                        processData.SequenceNumber = i + 1;
                        processData.SetPoint = task.CalPointsList[0];
                        processData.SetPoint = DecimalDigitsRound.RoundDouble45(processData.SetPoint, 7);
                        var pointData = new CalibrationPointInfo();
                        pointData.SequenceNumber = i + 1;
                        pointData.Unit = task.UUTData.InputUnitName;
                        pointData.SetPoint = task.CalPointsList[0];
                        pointData.SetPoint = DecimalDigitsRound.RoundDouble45(pointData.SetPoint, 7);
                        var cycleNumber = 1;
                        for (int j = 0; j < cycleNumber; ++j)
                        {
                            var SetpointData = new RTDSwitches_SingleCyclePointData(registeredData.AsLeftData, pointData);
                            SetpointData.SequenceNumber = pointData.SequenceNumber;
                            SetpointData.CycleIndex = cycleNumber;
                            SetpointData.CalibrationPoint = pointData;
                            var valueStr = double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out valueStr))
                            {
                                SetpointData.SetValue = valueStr;
                                SetpointData.SetValueStr = DecimalDigitsRound.Round(SetpointData.SetValue, registeredData.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                SetpointData.SetValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out valueStr))
                            {
                                SetpointData.ResetValue = valueStr;
                                SetpointData.ResetValueStr = DecimalDigitsRound.Round(SetpointData.ResetValue, registeredData.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                SetpointData.ResetValue = double.NaN;
                            SetpointData.CalibrationPoint = calProfile.Points[i];
                            processData.SetPointDataList.Add(SetpointData);
                        }
                        (registeredData.AsLeftData as Process_RTD_Switches_TestData).SourceProcessData.Add(processData);
                    }
                }
                #endregion
                // Test data objects for phases that were not executed were created empty above;
                // they are removed here so the record carries only executed phases and the
                // calculation below skips them.
                if (!aLeft)
                {
                    registeredData.AsLeftData = null;
                }
                if (!aFd)
                {
                    registeredData.AsFoundData = null;
                }
                // Calculation failures are only logged, so a record whose calculation failed is
                // still returned with its readings.
                try
                {
                    if (registeredData.AsFoundData != null)
                    {
                        // UUTInfo is assigned again before Calculate because the constructor was
                        // given UUTInfo cast to DigitalPressureGaugeInfo, which may not be the
                        // type this record holds.
                        registeredData.AsFoundData.UUTInfo = registeredData.UUTInfo;
                        registeredData.AsFoundData.Calculate();
                        registeredData.CalibrationInfo.CalibrationResult = registeredData.AsFoundData.TestResult;
                    }
                    if (registeredData.AsLeftData != null)
                    {
                        registeredData.AsLeftData.UUTInfo = registeredData.UUTInfo;
                        registeredData.AsLeftData.Calculate();
                        // When both phases ran, the as-left result overwrites the as-found result,
                        // so the record's outcome is the as-left one.
                        registeredData.CalibrationInfo.CalibrationResult = registeredData.AsLeftData.TestResult;
                    }
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }
            }
            catch (Exception e)
            {
                // The message is queued through the dispatcher so it appears on the UI thread. The
                // task name is shown with it, the exception is logged, and null is returned, so
                // callers must handle a null record.
                DispatcherBeginInvoke(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), (task.TaskName + " " + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"))); });
                Cal2Logger.Instance.Exception(e);
                registeredData = null;
            }
            return registeredData;
        }


        /// <summary>
        /// Counts the entries that are not the "------" placeholder; for example
        /// ["0.5","------","0.7"] gives 2. A null entry makes Equals throw.
        /// </summary>
        private int GetValidPointCount(List<string> list)
        {
            int i = 0;
            for (int j = 0; j < list.Count; j++)
            {
                if (!list[j].Equals("------"))
                {
                    i++;
                }
            }
            return i;
        }
    }
}
