/*
 * Turns one imported ConST31X loop limit-switch/alarm task into a CalibrationRecord that the rest
 * of the import flow can store. The method fills the record's calibration info from the task, the
 * logged-in user and the database, then builds a switch test profile. It creates as-found and
 * as-left test data from the task's up and down process lists, keeps only the phases the task
 * marks as executed, and runs their calculations. Any exception in the main body is logged and
 * shown to the user, and the method returns null instead of a record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.ConST811;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 转换ConST31X阀开关量数据
        /// </summary>        
        private CalibrationRecord ConvertConST31XLoopLimitSwitchesAlarmsTaskData(IXVOTRACalTask task, UUT u)
        {
            // The JSON dump runs before the try block, so a serialization or file-write error
            // escapes this method instead of producing the import-failure message.
            if (IsNeedCreatJsonDataFile)
            {
                // The whole task object is serialized, so the file reflects the raw import input
                // before any conversion.
                string strJason = JsonConvert.SerializeObject(task);
                File.WriteAllText(DefaultJsonDataFilePath, strJason, Encoding.UTF8);
            }

            try
            {
                // Everything from here down is inside one try; any unexpected exception discards
                // the partly built record and leads to the null return at the end.
                CalibrationRecord cr = new CalibrationRecord();
                cr.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.LOOPLimitSwitchesAlarmsGaugeInfo(u);
                cr.DataSource = CalRecordDataSource.Calibrator;
                cr.CalibrationInfo = new CalibrationInfo();
                // The calibration date comes from the as-found and as-left dates via
                // SetDatetimeValueValid, and it is also the base for the due-date calculation
                // below.
                cr.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                cr.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                cr.CalibrationInfo.Humidity = task.Humidity.ToString();
                cr.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                cr.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // Verifier is the logged-in user's display name, while the default laboratory is
                // looked up by that same user's NewUserID.
                cr.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                CalibrationLabInfo defaultLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                cr.CalibrationInfo.LabInfo = defaultLab;
                SetRecordNo(cr, task);//设置证书编号
                // The nullable interval fields of the UUT are cast to int only when present, so a
                // missing interval stays null rather than becoming zero.
                cr.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? (int?) null : (int) u.CalInterval;
                cr.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? (int?) null : (int) u.CalIntervalDateType;
                cr.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // When the UUT has no calibration interval the due date is left empty.
                if (cr.CalibrationInfo.CalIntervalValue.HasValue)
                    cr.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(cr.CalibrationInfo.CalibrationDate, (int) cr.CalibrationInfo.CalIntervalValue, cr.CalibrationInfo.CalIntervalDateTypeObject);

                // The default profile for the UUT type supplies the calibration items and industry
                // norms; the helpers below take collections, so the single profile is wrapped in a
                // one-element collection for each call.
                cr.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(cr.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { cr.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { cr.UUTConfiguration }, null);
                cr.CalibrationInfo.CalibrationItemConfig = cr.UUTConfiguration.CalibrationItemList;

                // The first industry norm becomes the record's primary norm code and name, and
                // every norm is also copied into the serializable list; with no norms these fields
                // are left untouched.
                if (cr.UUTConfiguration.IndustryNorms != null && cr.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    cr.CalibrationInfo.IndustryNormCode = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    cr.CalibrationInfo.IndustryNormName = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    cr.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var item in cr.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm temp = new SerializableIndustryNorm(item);
                        cr.CalibrationInfo.IndustryNormList.Add(temp);
                    }
                }
                cr.CalibrationInfo.BusinessType = BusinessType.Calibration;
                cr.JJGCalibrationMode = true;
                #region Init Testprofile
                LOOPLimitSwitchesAlarmsCalibrationProfile testprofile = new LOOPLimitSwitchesAlarmsCalibrationProfile();
                // The profile range is set only when both signal bounds and a unit exist;
                // otherwise the profile keeps whatever range its constructor gives it.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    testprofile.Range = new PressureRange(u.InputSignalLRV.Value, u.InputSignalURV.Value, u.InputSignalUnit);
                }

                // One cycle and one set point match the single-cycle loops further down, where
                // each point holds exactly one cycle entry.
                testprofile.Cycles = 1;
                testprofile.SetPointNumber = 1;
                testprofile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                // Only the Executed state counts as a valid phase; every other state is treated as
                // not performed, and that phase's data is dropped later.
                bool isAsFoundValid = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool isAsLeftValid = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
                int maxPoints = 0;
                List<int> pointCounts = new List<int>();
                
                // Exactly one of these three branches runs when at least one phase is valid. If
                // neither phase was executed, pointCounts stays empty, Max throws, and the outer
                // catch reports the import as failed.
                if (isAsFoundValid && isAsLeftValid)
                {
                    pointCounts.Add(GetValidPointCount(task.AsFoundUpProcessList));
                    pointCounts.Add(GetValidPointCount(task.AsFoundDownProcessList));
                    pointCounts.Add(GetValidPointCount(task.AsLeftUpProcessList));
                    pointCounts.Add(GetValidPointCount(task.AsLeftDownProcessList));
                }
                if (isAsFoundValid && !isAsLeftValid)
                {
                    pointCounts.Add(GetValidPointCount(task.AsFoundUpProcessList));
                    pointCounts.Add(GetValidPointCount(task.AsFoundDownProcessList));
                }
                if (!isAsFoundValid && isAsLeftValid)
                {
                    pointCounts.Add(GetValidPointCount(task.AsLeftUpProcessList));
                    pointCounts.Add(GetValidPointCount(task.AsLeftDownProcessList));
                }
                // maxPoints is the largest valid count across the chosen lists; for example,
                // as-found up/down counts of 3 and 3 with as-left counts of 2 and 2 give 3 points
                // per phase.
                maxPoints = pointCounts.Max();

                // Every profile point reuses the first calibration point as its set point, because
                // a switch test here repeats one trip point. Deadband limits are rounded to the
                // task's tolerance decimals. High trip maps to High and any other trip type to
                // Low. Open maps to AlwaysOpen and any other state to AlwaysClose.
                for (int i = 0; i < maxPoints; i++)
                {
                    points.Add(new Pro_SwitchCalibrationPointInfo()
                    {
                        SetPoint = task.CalPointsList[0],
                        SequenceNumber = i + 1,
                        Unit = task.UUTData.InputUnitName,
                        DeadBandMin = DecimalDigitsRound.RoundDouble45(task.SwitchDeadbandMin, (int)task.ToleranceDecimals),
                        DeadBandMax = DecimalDigitsRound.RoundDouble45(task.SwitchDeadbandMax, (int)task.ToleranceDecimals),
                        Type = task.SwitchTripType == ADT22XSwitchTripType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low,
                        SwitchState = task.SwitchSetState == SwitchState.Open ? SwitchSettingState.AlwaysOpen : SwitchSettingState.AlwaysClose
                    });
                }
                testprofile.Points = points;
                #endregion

                #region Init TestData
                // Separate test-data objects are built for both phases from the same profile even
                // if one phase turns out to be invalid; the invalid one is nulled after filling.
                cr.AsFoundData = new Process_LOOP_LimitSwitchesAlarms_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, testprofile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (cr.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
                cr.AsLeftData = new Process_LOOP_LimitSwitchesAlarms_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, testprofile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (cr.AsLeftData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();

                // Without a resolution both phases keep the digit counts set by their
                // constructors. Otherwise the reference gets one more digit than the UUT, for
                // example UUT digits 2 give reference digits 3.
                if (u.Resolution != null)
                {
                    cr.AsFoundData.UUTDecimalDigits = cr.AsLeftData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(u.Resolution.Value);
                    cr.AsFoundData.ReferenceDecimalDigits = cr.AsLeftData.ReferenceDecimalDigits = cr.AsFoundData.UUTDecimalDigits + 1;
                }
                
                // This lookup sits outside the inner try, so a database error here goes to the
                // outer catch and fails the whole import.
                var pws = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    // When no lab device matches the reference serial number, one is created from
                    // a fixed system device ID with a 12-month cycle. Its name, model and
                    // manufacturer come from the system device record when that record has
                    // non-empty values, and otherwise stay empty.
                    if (pws == null)
                    {
                        var manufacturer = "";
                        var deviceName = "";
                        var model = manufacturer;
                        var deviceObj = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (deviceObj != null)
                        {
                            if (!string.IsNullOrEmpty(deviceObj.DeviceName))
                                deviceName = deviceObj.DeviceName;
                            if (!string.IsNullOrEmpty(deviceObj.DeviceModel))
                                model = deviceObj.DeviceModel;
                            if (!string.IsNullOrEmpty(deviceObj.Manufacturer))
                                manufacturer = deviceObj.Manufacturer;
                        }
                        // If the current application is not an IApp, reading LoginUser throws
                        // inside the initializer; the empty catch then leaves pws null and the
                        // record gets no device list.
                        var app = System.Windows.Application.Current as IApp;
                        pws = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = deviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = 1.ToString(),
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // pws is assigned before Save, so if saving throws, the unsaved object is
                        // still attached to the record below.
                        LabDeviceDAO.Save(pws);
                    }
                }
                catch
                {
                }
                // The device list is replaced, not appended to, so the record lists only this
                // reference device.
                if (pws != null)
                {
                    cr.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    cr.CalibrationInfo.CalibrationDeviceList.Add(pws);
                }
                // The first up and down entries are read from the as-found lists when that phase
                // ran, and from the as-left lists otherwise; an empty list throws here and fails
                // the import.
                bool isUpNotEmpty = false;
                if (isAsFoundValid)
                {
                    isUpNotEmpty = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (isAsLeftValid)
                {
                    isUpNotEmpty = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }

                bool isDownNotEmpty = false;
                if (isAsFoundValid)
                {
                    isDownNotEmpty = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (isAsLeftValid)
                {
                    isDownNotEmpty = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }
                bool isSingleTypeData = !(isUpNotEmpty && isDownNotEmpty);
                if (isAsFoundValid)
                {
                    // For each point index one set-point entry with a single cycle is built, and
                    // its set point is rounded with RoundDouble45 using 7 as the digit count. The
                    // index i walks all four process lists in parallel, so position i in the up
                    // list and position i in the down list describe the same point.
                    for (int i = 0; i < maxPoints; i++)
                    {
                        LOOPLimitSwitchesAlarms_SetPointData data = new LOOPLimitSwitchesAlarms_SetPointData(cr.AsFoundData);
                        data.SequenceNumber = i + 1;
                        data.SetPoint = task.CalPointsList[0];
                        data.SetPoint = DecimalDigitsRound.RoundDouble45(data.SetPoint, 7);

                        CalibrationPointInfo cpi = new CalibrationPointInfo();
                        cpi.SequenceNumber = i + 1;
                        cpi.Unit = task.UUTData.InputUnitName;
                        cpi.SetPoint = task.CalPointsList[0];
                        cpi.SetPoint = DecimalDigitsRound.RoundDouble45(cpi.SetPoint, 7);

                        int cycleNum = 1;
                        for (int j = 0; j < cycleNum; j++)
                        {
                            // The cycle is constructed against a temporary CalibrationPointInfo
                            // and then rebound to the profile point, so that its calculation sees
                            // the deadband and trip settings.
                            LOOPLimitSwitchesAlarms_SingleCyclePointData cyclePoint = new LOOPLimitSwitchesAlarms_SingleCyclePointData(cr.AsFoundData, cpi);
                            cyclePoint.SequenceNumber = cpi.SequenceNumber;
                            cyclePoint.CycleIndex = j + 1;
                            cyclePoint.CalibrationPoint = cpi;
                            double outDouble = double.NaN;
                            // The up value is the switch's set (trip) reading. A string that fails
                            // to parse, including an empty one, becomes NaN and leaves SetValueStr
                            // unset, so missing readings stay distinguishable from zero.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out outDouble))
                            {
                                cyclePoint.SetValue = outDouble;
                                cyclePoint.SetValueStr = DecimalDigitsRound.Round(cyclePoint.SetValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                            {
                                cyclePoint.SetValue = double.NaN;
                            }

                            // The down value is the reset reading and is handled the same way,
                            // with the same NaN rule.
                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out outDouble))
                            {
                                cyclePoint.ResetValue = outDouble;
                                cyclePoint.ResetValueStr = DecimalDigitsRound.Round(cyclePoint.ResetValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                            {
                                cyclePoint.ResetValue = double.NaN;
                            }
                            // Indexing testprofile.Points[i] is safe because the profile loop
                            // above created exactly maxPoints entries.
                            cyclePoint.CalibrationPoint = testprofile.Points[i];
                            data.SetPointDataList.Add(cyclePoint);
                        }
                        (cr.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData.Add(data);
                    }
                }
                // This mirrors the as-found block using the as-left lists and AsLeftData, so both
                // phases have the same point count and structure.
                if (isAsLeftValid)
                {
                    for (int i = 0; i < maxPoints; i++)
                    {
                        LOOPLimitSwitchesAlarms_SetPointData data = new LOOPLimitSwitchesAlarms_SetPointData(cr.AsLeftData);
                        data.SequenceNumber = i + 1;
                        data.SetPoint = task.CalPointsList[0];
                        data.SetPoint = DecimalDigitsRound.RoundDouble45(data.SetPoint, 7);

                        CalibrationPointInfo cpi = new CalibrationPointInfo();
                        cpi.SequenceNumber = i + 1;
                        cpi.Unit = task.UUTData.InputUnitName;
                        cpi.SetPoint = task.CalPointsList[0];
                        cpi.SetPoint = DecimalDigitsRound.RoundDouble45(cpi.SetPoint, 7);

                        int cycleNum = 1;
                        for (int j = 0; j < cycleNum; j++)
                        {
                            LOOPLimitSwitchesAlarms_SingleCyclePointData cyclePoint = new LOOPLimitSwitchesAlarms_SingleCyclePointData(cr.AsLeftData, cpi);
                            cyclePoint.SequenceNumber = cpi.SequenceNumber;
                            cyclePoint.CycleIndex = j + 1;
                            cyclePoint.CalibrationPoint = cpi;
                            double outDouble = double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out outDouble))
                            {
                                cyclePoint.SetValue = outDouble;
                                cyclePoint.SetValueStr = DecimalDigitsRound.Round(cyclePoint.SetValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                            {
                                cyclePoint.SetValue = double.NaN;
                            }

                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out outDouble))
                            {
                                cyclePoint.ResetValue = outDouble;
                                cyclePoint.ResetValueStr = DecimalDigitsRound.Round(cyclePoint.ResetValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                            {
                                cyclePoint.ResetValue = double.NaN;
                            }
                            cyclePoint.CalibrationPoint = testprofile.Points[i];
                            data.SetPointDataList.Add(cyclePoint);
                        }
                        (cr.AsLeftData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData.Add(data);
                    }
                }

                // Phases that were not executed are nulled so that later consumers and the
                // calculation block below see only real data.
                if (!isAsLeftValid)
                {
                    cr.AsLeftData = null;
                }
                if (!isAsFoundValid)
                {
                    cr.AsFoundData = null;
                }
                #endregion
                // UUTInfo is assigned before Calculate so each phase computes against the record's
                // UUT. The as-left result is written second, so when both phases exist the overall
                // result is the as-left one.
                try
                {
                    if (cr.AsFoundData != null)
                    {
                        cr.AsFoundData.UUTInfo = cr.UUTInfo;
                        cr.AsFoundData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsFoundData.TestResult;
                    }
                    if (cr.AsLeftData != null)
                    {
                        cr.AsLeftData.UUTInfo = cr.UUTInfo;
                        cr.AsLeftData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsLeftData.TestResult;
                    }
                }
                catch(Exception ex)
                {
                    // Calculation errors are only logged; the record is still returned, possibly
                    // without a calibration result.
                    Cal2Logger.Instance.Exception(ex);
                }
                return cr;
            }
            catch (Exception ex)
            {
                // The message is dispatched to the UI thread and names the failing task, while the
                // null return lets the caller skip this task.
                base.DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
    }
}
