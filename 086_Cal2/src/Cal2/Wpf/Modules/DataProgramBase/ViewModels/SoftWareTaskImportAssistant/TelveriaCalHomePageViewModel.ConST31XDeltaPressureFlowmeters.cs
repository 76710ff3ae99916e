/*
 * Converts one imported IXVOTRA calibration task for a delta-pressure flowmeter unit into a
 * CalibrationRecord. It fills the record info, lab, interval and due date, UUT profile and
 * industry norms, a calibration profile, the reference lab device, and as-found and as-left test
 * data. Readings come from four parallel string lists per phase (up and down standard, up and down
 * process), indexed by set point, and strings that fail to parse become NaN. A phase whose task
 * state is not Executed ends as null, and CalibrationResult is taken from the last phase
 * calculated. An exception inside the main try is logged and shown to the user with the task name,
 * and the method then returns null.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using Telveria.FW.Common;
    using Telveria.FW.Machine.IXVOTRA;
    using Telveria.FW.Machine.Base;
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
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using Cal2.Wpf.ModuleBase.Localization;
    using Telveria.FW.BaseDAO;
    using Telveria.FW.DAO;
    using DataAccess;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.IO;
    using System.Collections.ObjectModel;
    using Newtonsoft.Json;
    using System.Text;

    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Returns the built record, or null when the main try throws. Because u is dereferenced
        /// inside the try, a null unit also ends in the catch and yields null.
        /// </summary>
        private CalibrationRecord ConvertConST31XFlow_Delta_PressureFlowmetersTaskData(IXVOTRACalTask task, UUT u)
        {
            // The JSON dump runs before the try, so a serialization or file write failure reaches
            // the caller instead of the message box below.
            if (IsNeedCreatJsonDataFile)
            {
                string jsonStr = JsonConvert.SerializeObject(task);
                // File.WriteAllText replaces any earlier dump, so the path holds only the most
                // recently converted task.
                File.WriteAllText(DefaultJsonDataFilePath, jsonStr, System.Text.Encoding.UTF8);
            }
            try
            {
                CalibrationRecord model = new CalibrationRecord();
                model.UUTInfo = new FLOWDeltaPressureFlowmetersGaugeInfo(u);
                model.DataSource = CalRecordDataSource.Calibrator;
                model.CalibrationInfo = new CalibrationInfo();
                // The calibration date is chosen by SetDatetimeValueValid from both the as-found
                // and the as-left task dates.
                model.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                model.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                model.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmosphere value and unit come from global settings, not from the task.
                model.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                model.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                model.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                // The lab is the default laboratory for the logged-in user's NewUserID, the same
                // user whose name is recorded as verifier.
                CalibrationLabInfo DefaultlabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                model.CalibrationInfo.LabInfo = DefaultlabInfo;
                SetRecordNo(model, task);
                // The ternaries carry the nullable interval values across, so a unit without an
                // interval leaves both fields null and skips the due date below.
                model.CalibrationInfo.CalIntervalValue = u.CalInterval.HasValue ? (int?)u.CalInterval : null;
                model.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType.HasValue ? (int?)u.CalIntervalDateType : null;
                model.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the unit has a calibration interval.
                if (model.CalibrationInfo.CalIntervalValue.HasValue)
                    model.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(model.CalibrationInfo.CalibrationDate,
                                                                                                        model.CalibrationInfo.CalIntervalValue.Value,
                                                                                                        model.CalibrationInfo.CalIntervalDateTypeObject);
                // The default profile is looked up by the UUT type. Several lines below
                // dereference it, so a missing profile falls into the outer catch.
                model.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(model.UUTInfo.UUTType);
                // The profile is wrapped in a one-element collection because both helper calls
                // take a collection.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { model.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { model.UUTConfiguration }, null);
                // The item list is read only after both helper calls, so it carries whatever they
                // set on the profile.
                model.CalibrationInfo.CalibrationItemConfig = model.UUTConfiguration.CalibrationItemList;
                // The first norm supplies the current code and name, and every norm is copied into
                // the serializable list. A null or empty norm list leaves all three fields as
                // CalibrationInfo created them.
                if (model.UUTConfiguration.IndustryNorms != null && model.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    model.CalibrationInfo.IndustryNormCode = model.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    model.CalibrationInfo.IndustryNormName = model.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    model.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var industryNorm in model.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                        model.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }
                model.CalibrationInfo.BusinessType = BusinessType.Calibration;
                model.JJGCalibrationMode = true;

                FLOWDeltaPressureFlowmetersCalibrationProfile cp = new FLOWDeltaPressureFlowmetersCalibrationProfile();

                // The range is set only when both input signal limits are present. Its unit text
                // comes from the unit's TemperatureUnitObject display.
                if (u != null && u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue)
                {
                    cp.DownValue = (double)u.InputSignalLRV.Value;
                    cp.UpValue = (double)u.InputSignalURV.Value;
                    cp.ValueUnit = u.TemperatureUnitObject.Display;
                }
                if (task != null)
                {
                    // SetPointNumber comes from task.CalPoints, while the point list below is
                    // built from CalPointsList.
                    cp.SetPointNumber = task.CalPoints;
                }
                // The profile uses symmetric division with one cycle, which matches the single
                // cycle entry built per set point further down.
                cp.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                cp.Cycles = 1;

                cp.Points = new ObservableCollection<CalibrationPointInfo>();
                // Each point value is rounded to 7 digits and numbered from 1. For example, list
                // index 0 becomes SequenceNumber 1.
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));
                    point.SequenceNumber = i + 1;
                    cp.Points.Add(point);
                }
                cp.Cycles = 1;

                // Both phases share the same profile and the global digital pressure gauge
                // accuracy. The as cast yields null unless UUTInfo is a DigitalPressureGaugeInfo,
                // and UUTInfo is assigned again on each phase before use.
                model.AsFoundData = new Process_FLOW_DeltaPressureFlowmeters_TestData((UUTBaseInfo)(model.UUTInfo as DigitalPressureGaugeInfo), cp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (model.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
                model.AsLeftData = new Process_FLOW_DeltaPressureFlowmeters_TestData((UUTBaseInfo)(model.UUTInfo as DigitalPressureGaugeInfo), cp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (model.AsLeftData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
                // Without a resolution, the digit counts keep the values the test data
                // constructors gave them.
                if (u.Resolution.HasValue)
                {
                    int decimalLength;
                    // The reference values get one more digit than the UUT. For example, if
                    // GetDataDigits returns 2 for the resolution, the reference digits become 3.
                    model.AsFoundData.UUTDecimalDigits = model.AsLeftData.UUTDecimalDigits = decimalLength = DecimalDigitsRound.GetDataDigits((double)u.Resolution);
                    model.AsFoundData.ReferenceDecimalDigits = model.AsLeftData.ReferenceDecimalDigits = model.AsFoundData.UUTDecimalDigits + 1;
                }
                // The reference device is matched by the serial number of the task's reference
                // data. A new one is created below only when no match exists.
                LabDevice sourceDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    if (sourceDevice == null)
                    {
                        // The placeholders start empty, and model1 starts from name, so fields the
                        // fixed device record lacks stay empty.
                        string manu = "";
                        string name = "";
                        string model1 = name;
                        // The fixed system device ID used here is the same ID written to
                        // SystemDeviceID below. Each of that record's fields is copied only when
                        // it is non-empty.
                        var device = Cal2.DataAccess.Config.DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName)) name = device.DeviceName;
                            if (!string.IsNullOrEmpty(device.DeviceModel)) model1 = device.DeviceModel;
                            if (!string.IsNullOrEmpty(device.Manufacturer)) manu = device.Manufacturer;
                        }
                        var app = Application.Current as IApp;
                        // The new device gets a 12-month cycle, creation and update times of now,
                        // and the app's login user as operator. It is saved before being attached
                        // to the record.
                        sourceDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manu,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = name,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model1,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,
                        };
                        LabDeviceDAO.Save(sourceDevice);
                    }
                }
                catch
                {

                }
                // The device list is replaced only when a device was found or built. Otherwise the
                // list is left as it was before this method ran.
                if (sourceDevice != null)
                {
                    model.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    model.CalibrationInfo.CalibrationDeviceList.Add(sourceDevice);
                }
                // Only a state of Executed counts as a phase having data. Every other state leads
                // to that phase being set to null further down.
                var hasAsFoundData = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                var hasAsLeftData = task.IsCalibratedAsLeft == TaskExecuteState.Executed;
                bool f_hasUp = false;
                // The up-direction check looks at the first entry of the as-found up process list,
                // or at the as-left list when only as-left ran. With neither phase executed, both
                // flags stay false.
                if (hasAsFoundData)
                    f_hasUp = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                else if (hasAsLeftData)
                    f_hasUp = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                bool f_hasDown = false;
                if (hasAsFoundData)
                    f_hasDown = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                else if (hasAsLeftData)
                    f_hasDown = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);

                // This is true when either direction's first process reading is empty. For
                // example, with f_hasUp true and f_hasDown false it becomes true.
                bool isUpOrDown = !f_hasUp || !f_hasDown;
                if (hasAsFoundData)
                {
                    // Each iteration indexes CalPointsList and all four as-found lists at i, so
                    // each list needs at least CalPoints entries. A shorter list throws into the
                    // outer catch and the method returns null.
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        // The set point is bound to AsFoundData, and its value is rounded to 7
                        // digits in the same way as the profile points.
                        FLOWDeltaPressureFlowmeters_SetPointData setpoint = new FLOWDeltaPressureFlowmeters_SetPointData(model.AsFoundData);
                        setpoint.SequenceNumber = i + 1;
                        setpoint.SetPoint = task.CalPointsList[i];
                        setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(setpoint.SetPoint, 7);
                        CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                        calibrationPoint.SequenceNumber = i + 1;
                        // The point unit is the task's UUT input unit name, not the profile's
                        // ValueUnit.
                        calibrationPoint.Unit = task.UUTData.InputUnitName;
                        calibrationPoint.SetPoint = task.CalPointsList[i];
                        calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                        model.AsFoundData.UUTInfo = model.UUTInfo;
                        // With num fixed at 1, the inner loop runs once, so each set point gets
                        // exactly one cycle entry whose CycleIndex is 1.
                        var num = 1;
                        for (int ii = 0; ii < num; ii++)
                        {
                            FLOWDeltaPressureFlowmeters_SingleCyclePointData data = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(model.AsFoundData, calibrationPoint);
                            data.SequenceNumber = calibrationPoint.SequenceNumber;
                            data.CycleIndex = num;
                            data.CalibrationPoint = calibrationPoint;
                            // tempValue is overwritten by each parse, and a failed parse leaves
                            // the matching value NaN and its string field unset.
                            double tempValue = double.NaN;

                            // Up lists fill the ascending fields and down lists fill the
                            // descending ones. All four display strings, reference values
                            // included, are rounded to UUTDecimalDigits.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out tempValue))
                            {
                                data.AscRefValue = tempValue;
                                data.AscRefValueStr = DecimalDigitsRound.Round(data.AscRefValue, model.AsFoundData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.AscRefValue = double.NaN;
                            }

                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out tempValue))
                            {
                                data.AscUUTValue = tempValue;
                                data.AscUUTValueStr = DecimalDigitsRound.Round(data.AscUUTValue, model.AsFoundData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.AscUUTValue = double.NaN;
                            }

                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out tempValue))
                            {
                                data.DescRefValue = tempValue;
                                data.DescRefValueStr = DecimalDigitsRound.Round(data.DescRefValue, model.AsFoundData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.DescRefValue = double.NaN;
                            }

                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out tempValue))
                            {
                                data.DescUUTValue = tempValue;
                                data.DescUUTValueStr = DecimalDigitsRound.Round(data.DescUUTValue, model.AsFoundData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.DescUUTValue = double.NaN;
                            }
                            // The single cycle entry is attached to its set point before the set
                            // point is added to the phase's source data.
                            setpoint.SetPointDataList.Add(data);
                        }
                        (model.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData.Add((FLOWDeltaPressureFlowmeters_SetPointData)setpoint);
                    }

                }
                // This mirrors the as-found loop but reads the AsLeft lists and binds to
                // AsLeftData, with the same list-length requirement on CalPoints.
                if (hasAsLeftData)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        FLOWDeltaPressureFlowmeters_SetPointData setpoint = new FLOWDeltaPressureFlowmeters_SetPointData(model.AsLeftData);
                        setpoint.SequenceNumber = i + 1;
                        setpoint.SetPoint = task.CalPointsList[i];
                        setpoint.SetPoint = DecimalDigitsRound.RoundDouble45(setpoint.SetPoint, 7);
                        CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                        calibrationPoint.SequenceNumber = i + 1;
                        calibrationPoint.Unit = task.UUTData.InputUnitName;
                        calibrationPoint.SetPoint = task.CalPointsList[i];
                        calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                        model.AsLeftData.UUTInfo = model.UUTInfo;
                        var num = 1;
                        for (int ii = 0; ii < num; ii++)
                        {
                            FLOWDeltaPressureFlowmeters_SingleCyclePointData data = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(model.AsLeftData, calibrationPoint);
                            data.SequenceNumber = calibrationPoint.SequenceNumber;
                            data.CycleIndex = num;
                            data.CalibrationPoint = calibrationPoint;
                            double tempValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out tempValue))
                            {
                                data.AscRefValue = tempValue;
                                data.AscRefValueStr = DecimalDigitsRound.Round(data.AscRefValue, model.AsLeftData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.AscRefValue = double.NaN;
                            }

                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out tempValue))
                            {
                                data.AscUUTValue = tempValue;
                                data.AscUUTValueStr = DecimalDigitsRound.Round(data.AscUUTValue, model.AsLeftData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.AscUUTValue = double.NaN;
                            }

                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out tempValue))
                            {
                                data.DescRefValue = tempValue;
                                data.DescRefValueStr = DecimalDigitsRound.Round(data.DescRefValue, model.AsLeftData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.DescRefValue = double.NaN;
                            }

                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out tempValue))
                            {
                                data.DescUUTValue = tempValue;
                                data.DescUUTValueStr = DecimalDigitsRound.Round(data.DescUUTValue, model.AsLeftData.UUTDecimalDigits);
                            }
                            else
                            {
                                data.DescUUTValue = double.NaN;
                            }
                            setpoint.SetPointDataList.Add(data);
                        }
                        (model.AsLeftData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData.Add((FLOWDeltaPressureFlowmeters_SetPointData)setpoint);
                    }
                }
                // Both phases were fully built earlier, and an unexecuted one is dropped only
                // here. For example, if only as-found ran, AsLeftData becomes null and the result
                // comes from as-found alone.
                if (!hasAsLeftData)
                {
                    model.AsLeftData = null;
                }
                if (!hasAsFoundData)
                {
                    model.AsFoundData = null;
                }
                try
                {
                    if (model.AsFoundData != null)
                    {
                        // UUTInfo is set again right before Calculate, so the calculation uses the
                        // record's gauge info whatever the constructor cast produced.
                        model.AsFoundData.UUTInfo = model.UUTInfo;
                        model.AsFoundData.Calculate();
                        // Calculation order matters: when both phases exist, the as-left result
                        // assigned below overwrites this one.
                        model.CalibrationInfo.CalibrationResult = model.AsFoundData.TestResult;
                    }

                    if (model.AsLeftData != null)
                    {
                        model.AsLeftData.UUTInfo = model.UUTInfo;
                        model.AsLeftData.Calculate();
                        model.CalibrationInfo.CalibrationResult = model.AsLeftData.TestResult;
                    }

                }
                catch (Exception ex)
                {
                    // A calculation failure is only logged. The record is still returned, and
                    // CalibrationResult holds whatever was assigned before the throw.
                    Cal2Logger.Instance.Exception(ex);
                }

                return model;
            }
            catch (Exception ex)
            {
                // The message box is queued through DispatcherBeginInvoke rather than shown
                // inline. The error is then logged and null is returned.
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                          string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));

                });
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
    }

}
