/*
 * Converts one calibrator task for a TC switch into a CalibrationRecord for the given UUT, as a
 * partial method of the home page view model. The record is filled in order: calibration info from
 * the task, the logged-in user and global settings; the UUT's default profile and industry norms;
 * a TCSwitchesCalibrationProfile with one point per reading row; then As Found and As Left test
 * data built from the up (set) and down (reset) reading lists. If the reference device's serial
 * number is not in the lab device store, a device record is created and saved first. Each executed
 * stage is calculated to produce the result, and any failure in the main conversion yields null
 * plus a message to the user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Telveria.FW.Common;

using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.ConST811;
using Telveria.FW.Machine.IXVOTRA;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Common;


using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 将ConST31x的TC Switches任务数据转换成校准记录
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord ConvertConST31XTCSwitchesTaskData(IXVOTRACalTask task, UUT u)
        {
            // When the flag is set, the raw task is written as JSON to the default path before
            // conversion, replacing that file on every call. This runs outside the try block, so a
            // write failure reaches the caller instead of the error message below.
            if (IsNeedCreatJsonDataFile)
            {
                var jsonString = JsonConvert.SerializeObject(task);
                File.WriteAllText(DefaultJsonDataFilePath, jsonString, Encoding.UTF8);
            }

            // The only exit is the return at the end: the record is fully built, or it is null
            // after the outer catch.
            CalibrationRecord calRecord;

            try
            {
                #region 1.校准记录
                calRecord = new CalibrationRecord();
                calRecord.UUTInfo = new TCSwitchesGaugeInfo(u);
                calRecord.DataSource = Cal2.DomainModel.Calibration.CalRecordDataSource.Calibrator;

                calRecord.CalibrationInfo = new CalibrationInfo();
                // CalibrationDate is chosen from the As Found and As Left dates and must be set
                // here, because the due date below is computed from it.
                calRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                calRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                calRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;

                // The default laboratory is looked up by the logged-in user's NewUserID, while
                // Verifier above uses the user name.
                var laboratory = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

                calRecord.CalibrationInfo.LabInfo = laboratory;

                SetRecordNo(calRecord, task);

                // Interval value and type come from the UUT, and DueDate is derived from
                // CalibrationDate and these two fields.
                calRecord.CalibrationInfo.CalIntervalValue = u.CalInterval;
                calRecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType;
                calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (calRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate, calRecord.CalibrationInfo.CalIntervalValue.Value, calRecord.CalibrationInfo.CalIntervalDateTypeObject);


                #endregion

                //测试项
                calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);

                // Init and LoadCalibrationItemsSetting each get a new one-element collection
                // wrapping the same configuration object, so both act on
                // calRecord.UUTConfiguration. CalibrationItemList is read only after both calls
                // have run.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });

                //行业规范
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration }, null);

                calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;

                // With two norms, for example, the first gives the record's current code and name,
                // and both are copied as SerializableIndustryNorm into IndustryNormList. With no
                // norms, these fields are left unset.
                if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

                    foreach (var item in calRecord.UUTConfiguration.IndustryNorms)
                    {
                        var assistantIndustryNorm = new SerializableIndustryNorm(item);
                        calRecord.CalibrationInfo.IndustryNormList.Add(assistantIndustryNorm);
                    }
                }

                #region 2.UUTInfo == 校准参数

                calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calRecord.JJGCalibrationMode = true;

                TCSwitchesCalibrationProfile calProfile = new TCSwitchesCalibrationProfile();

                // The profile range is set only when both range values and the unit are present;
                // otherwise the profile keeps its default range.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    calProfile.Range = new MetrologyBase.PressureRange((double)u.InputSignalLRV.Value, (double)u.InputSignalURV.Value,
                        u.InputSignalUnit);

                }

                // Only Int_Ref maps to the inner cold-junction mode. Every other task mode maps to
                // fixed, and CJCValue carries the task's native value.
                calProfile.CJCModeSelected = task.CJCMode == CJCModeEnum.Int_Ref ? Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner : Cal2.DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Fixed;
                calProfile.CJCValue = DataConverter.ToFloat(task.CJCNativeValue);

                // The profile describes one cycle with one set point; the points list below adds
                // rows that all use that one set point.
                calProfile.Cycles = 1;
                calProfile.SetPointNumber = 1;

                calProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();

                // Only stages whose task state is Executed are converted. These two flags decide
                // which reading lists are counted, which loops run and which test data objects are
                // kept.
                bool asFound_enableCal = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool asLeft_enalbeCal = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                int max_pointCount = 0;
                List<int> countValue_list = new List<int>();

                // 判断数据区是否为空数据 
                if (asFound_enableCal && asLeft_enalbeCal)
                {
                    #region As Found and  As Left
                    // With both stages executed, all four lists are counted. For example, valid
                    // counts of 5, 5, 4 and 4 give 5 profile points and 5 rows per stage.
                    countValue_list.Add(GetValidPointCount(task.AsFoundUpProcessList));
                    countValue_list.Add(GetValidPointCount(task.AsFoundDownProcessList));
                    countValue_list.Add(GetValidPointCount(task.AsLeftUpProcessList));
                    countValue_list.Add(GetValidPointCount(task.AsLeftDownProcessList));
                    #endregion
                }

                if (asFound_enableCal && !asLeft_enalbeCal)
                {
                    #region As Found
                    countValue_list.Add(GetValidPointCount(task.AsFoundUpProcessList));
                    countValue_list.Add(GetValidPointCount(task.AsFoundDownProcessList));
                    #endregion
                }

                if (!asFound_enableCal && asLeft_enalbeCal)
                {
                    #region As Left
                    countValue_list.Add(GetValidPointCount(task.AsLeftUpProcessList));
                    countValue_list.Add(GetValidPointCount(task.AsLeftDownProcessList));
                    #endregion
                }


                // If neither stage was executed, the list is empty and Max throws. The outer catch
                // then turns this into a null result and an error message.
                max_pointCount = countValue_list.Max();

                for (int i = 0; i < max_pointCount; i++)
                {
                    // Every point shares CalPointsList[0] and the same deadband, trip type and
                    // switch state, and differs only in its 1-based SequenceNumber. Deadband
                    // limits are rounded to the task's ToleranceDecimals, a High trip maps to High
                    // with every other trip type mapping to Low, and Open maps to AlwaysOpen with
                    // every other state mapping to AlwaysClose.
                    points.Add(new Pro_SwitchCalibrationPointInfo()
                    {
                        SetPoint = task.CalPointsList[0],
                        SequenceNumber = i + 1,
                        Unit = task.UUTData.InputUnitName,
                        DeadBandMin = DecimalDigitsRound.RoundDouble45((double)task.SwitchDeadbandMin, task.ToleranceDecimals),
                        DeadBandMax = DecimalDigitsRound.RoundDouble45((double)task.SwitchDeadbandMax, task.ToleranceDecimals),
                        Type = task.SwitchTripType == ADT22XSwitchTripType.High ? Cal2.DomainModel.PressureSwitchSetPointControlType.High : Cal2.DomainModel.PressureSwitchSetPointControlType.Low,
                        SwitchState = task.SwitchSetState == SwitchState.Open ? SwitchSettingState.AlwaysOpen : SwitchSettingState.AlwaysClose,

                    });
                }

                // The readings loops below index these points by row, so the profile needs one
                // point per row, max_pointCount in all.
                calProfile.Points = points;

                #endregion

                #region 3.Record

                TestDataBase testData_AsFound;
                TestDataBase testData_AsLeft;

                // Both test data objects share the profile and the global gauge accuracy. The as
                // cast passes null when the UUT info is not a DigitalPressureGaugeInfo.
                // SourceProcessData starts empty and is filled by the readings loops.
                testData_AsFound = new Process_TC_Switches_TestData(calRecord.UUTInfo as DigitalPressureGaugeInfo, calProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (testData_AsFound as Process_TC_Switches_TestData).SourceProcessData = new ObservableCollection<TCSwitches_SetPointData>();

                testData_AsLeft = new Process_TC_Switches_TestData(calRecord.UUTInfo as DigitalPressureGaugeInfo, calProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (testData_AsLeft as Process_TC_Switches_TestData).SourceProcessData = new ObservableCollection<TCSwitches_SetPointData>();

                // Digits are set only when the UUT has a resolution; the reference value gets one
                // more digit than the UUT. For example, 2 UUT digits give 3 reference digits.
                if (u.Resolution.HasValue)
                {
                    testData_AsLeft.UUTDecimalDigits = testData_AsFound.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution.Value);

                    testData_AsLeft.ReferenceDecimalDigits = testData_AsFound.ReferenceDecimalDigits = testData_AsFound.UUTDecimalDigits + 1;
                }

                //data
                LabDevice calibrationDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);

                #region  先解决由于缺失而导致的问题
                // Errors while creating the missing device are swallowed, so the conversion goes
                // on whether or not the save succeeded.
                try
                {
                    //先默认创建必备的参考设备在设备管理里以便前面可以跑通
                    if (calibrationDevice == null)
                    {
                        // Empty strings are the defaults when the template device is absent or a
                        // field is empty.
                        string cManufacturer = "";
                        string cDevicename = "";
                        string cModel = "";

                        // The name, model and manufacturer of a device looked up by a fixed system
                        // ID are copied into the new lab device.
                        var DEVICEID_ReferencePressureGauge = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (DEVICEID_ReferencePressureGauge != null)
                        {
                            if (!string.IsNullOrEmpty(DEVICEID_ReferencePressureGauge.DeviceName))
                                cDevicename = DEVICEID_ReferencePressureGauge.DeviceName;

                            if (!string.IsNullOrEmpty(DEVICEID_ReferencePressureGauge.DeviceModel))
                                cModel = DEVICEID_ReferencePressureGauge.DeviceModel;

                            if (!string.IsNullOrEmpty(DEVICEID_ReferencePressureGauge.Manufacturer))
                                cManufacturer = DEVICEID_ReferencePressureGauge.Manufacturer;
                        }

                        var app = Application.Current as IApp;

                        // The new lab device gets the task's reference serial number as DeviceNo
                        // and a 12-month interval. Once saved, later imports with the same serial
                        // number find it in the lookup above.
                        calibrationDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = Cal2.DomainModel.Common.CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = cManufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = cDevicename,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = cModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,
                        };

                        LabDeviceDAO.Save(calibrationDevice);
                    }
                }
                catch { }
                #endregion
                //校准设备
                if (calibrationDevice != null)
                {
                    // The device list holds just this one device, which is the found or created
                    // reference.
                    calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    calRecord.CalibrationInfo.CalibrationDeviceList.Add(calibrationDevice);

                }


                bool notHaveUpProcess = false;

                if (asFound_enableCal)
                    notHaveUpProcess = !String.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                else if (asLeft_enalbeCal)
                    notHaveUpProcess = !String.IsNullOrEmpty(task.AsLeftUpProcessList[0]);

                bool notHaveDownProcess = false;

                if (asFound_enableCal)
                    notHaveDownProcess = !String.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                else if (asLeft_enalbeCal)
                    notHaveDownProcess = !String.IsNullOrEmpty(task.AsLeftDownProcessList[0]);

                #region AsFound  数据转换
                // For each row i, one set point entry holds exactly one single-cycle entry, since
                // cycleCount is fixed at 1. The As Found up and down readings in row i fill that
                // entry.
                if (asFound_enableCal)
                {
                    for (int i = 0; i < max_pointCount; i++)
                    {
                        TCSwitches_SetPointData setPointData_asfound = new TCSwitches_SetPointData(testData_AsFound);
                        setPointData_asfound.SequenceNumber = i + 1;
                        setPointData_asfound.SetPoint = task.CalPointsList[0];
                        // The set point is reassigned as its own value rounded to 7 decimals, and
                        // the calibration point below gets the same treatment.
                        setPointData_asfound.SetPoint = DecimalDigitsRound.RoundDouble45(setPointData_asfound.SetPoint, 7);
                        CalibrationPointInfo calibrationPointInfo_asfound = new CalibrationPointInfo();
                        calibrationPointInfo_asfound.SequenceNumber = i + 1;
                        calibrationPointInfo_asfound.Unit = task.UUTData.InputUnitName;
                        calibrationPointInfo_asfound.SetPoint = task.CalPointsList[0];
                        calibrationPointInfo_asfound.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo_asfound.SetPoint, 7);

                        int cycleCount = 1;
                        #region 工装1次循环
                        for (int j = 0; j < cycleCount; j++)
                        {
                            #region 正循环
                            TCSwitches_SingleCyclePointData setPointData = new TCSwitches_SingleCyclePointData(testData_AsFound, calibrationPointInfo_asfound);
                            setPointData.SequenceNumber = calibrationPointInfo_asfound.SequenceNumber;
                            setPointData.CycleIndex = cycleCount;
                            setPointData.CalibrationPoint = calibrationPointInfo_asfound;

                            double wp_asfoundUp = double.NaN;

                            // A parsed reading sets SetValue and a display string rounded to
                            // UUTDecimalDigits. A reading that fails to parse sets NaN and leaves
                            // the string unset, so missing rows still take their place in the
                            // sequence.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out wp_asfoundUp))
                            {
                                setPointData.SetValue = wp_asfoundUp;
                                setPointData.SetValueStr = DecimalDigitsRound.Round(setPointData.SetValue, testData_AsFound.UUTDecimalDigits);
                            }
                            else
                            {
                                setPointData.SetValue = double.NaN;
                            }

                            double wp_asfoundDown = double.NaN;

                            // The down reading fills the reset value in the same way, with NaN
                            // when it cannot be parsed.
                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out wp_asfoundDown))
                            {
                                setPointData.ResetValue = wp_asfoundDown;
                                setPointData.ResetValueStr = DecimalDigitsRound.Round(setPointData.ResetValue, testData_AsFound.UUTDecimalDigits);
                            }
                            else
                            {
                                setPointData.ResetValue = double.NaN;
                            }

                            // This replaces the local point assigned above with profile point i,
                            // so the stored entry refers to the shared profile point. That point
                            // exists because the profile has max_pointCount points.
                            setPointData.CalibrationPoint = calProfile.Points[i];

                            setPointData_asfound.SetPointDataList.Add(setPointData);
                            #endregion
                        }
                        #endregion

                        (testData_AsFound as Process_TC_Switches_TestData).SourceProcessData.Add(setPointData_asfound);
                    }
                }
                #endregion
                #region AsLeft 数据转换

                // The As Left conversion repeats the As Found steps, using the As Left reading
                // lists and testData_AsLeft.
                if (asLeft_enalbeCal)
                {
                    for (int i = 0; i < max_pointCount; i++)
                    {
                        TCSwitches_SetPointData setPointData_asleft = new TCSwitches_SetPointData(testData_AsLeft);
                        setPointData_asleft.SequenceNumber = i + 1;
                        setPointData_asleft.SetPoint = task.CalPointsList[0];
                        setPointData_asleft.SetPoint = DecimalDigitsRound.RoundDouble45(setPointData_asleft.SetPoint, 7);
                        CalibrationPointInfo calibrationPointInfo_asleft = new CalibrationPointInfo();
                        calibrationPointInfo_asleft.SequenceNumber = i + 1;
                        calibrationPointInfo_asleft.Unit = task.UUTData.InputUnitName;
                        calibrationPointInfo_asleft.SetPoint = task.CalPointsList[0];
                        calibrationPointInfo_asleft.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo_asleft.SetPoint, 7);

                        int cycleCount = 1;
                        #region 工装1次循环
                        for (int j = 0; j < cycleCount; j++)
                        {
                            #region 正循环
                            TCSwitches_SingleCyclePointData setPointData = new TCSwitches_SingleCyclePointData(testData_AsLeft, calibrationPointInfo_asleft);
                            setPointData.SequenceNumber = calibrationPointInfo_asleft.SequenceNumber;
                            setPointData.CycleIndex = cycleCount;
                            setPointData.CalibrationPoint = calibrationPointInfo_asleft;

                            double wp_asfoundUp = double.NaN;

                            // Despite the variable name, this parses the As Left up reading for
                            // row i.
                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out wp_asfoundUp))
                            {
                                setPointData.SetValue = wp_asfoundUp;
                                setPointData.SetValueStr = DecimalDigitsRound.Round(setPointData.SetValue, testData_AsLeft.UUTDecimalDigits);
                            }
                            else
                            {
                                setPointData.SetValue = double.NaN;
                            }


                            double wp_asfoundDown = double.NaN;

                            // The As Left down reading becomes the reset value, with NaN when it
                            // cannot be parsed.
                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out wp_asfoundDown))
                            {
                                setPointData.ResetValue = wp_asfoundDown;
                                setPointData.ResetValueStr = DecimalDigitsRound.Round(setPointData.ResetValue, testData_AsLeft.UUTDecimalDigits);
                            }
                            else
                            {
                                setPointData.ResetValue = double.NaN;
                            }

                            setPointData.CalibrationPoint = calProfile.Points[i];

                            setPointData_asleft.SetPointDataList.Add(setPointData);
                            #endregion
                        }
                        #endregion

                        (testData_AsLeft as Process_TC_Switches_TestData).SourceProcessData.Add(setPointData_asleft);
                    }
                }
                #endregion

                // Both test data objects were constructed whatever the flags were. A stage that
                // was not executed is set to null here, so the record stores null for it and it is
                // not calculated.
                if (!asLeft_enalbeCal)
                {
                    testData_AsLeft = null;
                }

                if (!asFound_enableCal)
                {
                    testData_AsFound = null;

                }

                // As Found is calculated before As Left, so when both exist the final
                // CalibrationResult comes from As Left. A Calculate failure is only logged, and
                // the record is still returned with its data attached.
                try
                {
                    if (testData_AsFound != null)
                    {
                        testData_AsFound.UUTInfo = calRecord.UUTInfo;
                        testData_AsFound.Calculate();

                        calRecord.CalibrationInfo.CalibrationResult = testData_AsFound.TestResult;
                    }

                    if (testData_AsLeft != null)
                    {
                        testData_AsLeft.UUTInfo = calRecord.UUTInfo;
                        testData_AsLeft.Calculate();
                        calRecord.CalibrationInfo.CalibrationResult = testData_AsLeft.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                calRecord.AsFoundData = testData_AsFound;
                calRecord.AsLeftData = testData_AsLeft;

                #endregion

            }
            catch (Exception ex)
            {
                // Any failure in the main conversion shows the task name and a failure message on
                // the UI dispatcher, logs the exception and returns null.
                DispatcherBeginInvoke(new Action(() =>
                {
                    //弹出非特定语言包内的语言 数据转换失败
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), task.TaskName + " " + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                }));
                Cal2Logger.Instance.Exception(ex);
                calRecord = null;
            }
            // The caller gets either the complete record or null; a null means the message has
            // already been shown.
            return calRecord;
        }
    }
}
