/*
 * Converts one imported calibrator task and its UUT into a CalibrationRecord for this device type,
 * and optionally dumps the raw task to a JSON file first. The record's calibration info is filled
 * from the task, the logged-in user and global settings, and the default UUT profile and its
 * calibration items are loaded. A calibration profile is built from the task's point list, and
 * matching as-found and as-left test data objects are built from it. The task's reference device
 * is found or created by serial number. Per-point ascending and descending readings are parsed
 * into whichever phases were executed, and each remaining phase is calculated to set the result.
 * Any failure during conversion shows a message, is logged, and yields null.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Microsoft.Win32;
using System.IO;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.TestConfiguration;
using System.Windows.Threading;
using UserPlugsBase;
using Microsoft.Win32.SafeHandles;
using System.Security.Cryptography.X509Certificates;
using Cal2.DataAccess.DataClass;
using Telveria.FW.ApplicationData;
using System.Data;
using System.Diagnostics;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.BaseDAO;
using Telveria.FW.Machine.Base;
using Telveria.FW.DAO;
using Cal2.DomainModel.Common;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Telveria.FW.Common;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {

        #region Export To Electric Pressure Gauge


        /// <summary>
        /// Returns the built record, or null when any step inside the outer try throws, so callers
        /// must handle null. The task's point and reading lists are indexed from 0 up to CalPoints
        /// - 1, so each list needs at least CalPoints entries. The first entry of the up and down
        /// process lists is also read.
        /// </summary>
        private CalibrationRecord ConvertConST31XFlow_TachometersVortexMetersTaskData(IXVOTRACalTask task, UUT u)
        {
            // When the flag is set, the whole task is serialized and written over
            // DefaultJsonDataFilePath as UTF-8. This runs outside the try block, so a
            // serialization or write error reaches the caller instead of the import-failure
            // message.
            if (IsNeedCreatJsonDataFile)
            {
                string jsonStr = JsonConvert.SerializeObject(task);

                File.WriteAllText(DefaultJsonDataFilePath, jsonStr, Encoding.UTF8);
            }

            // Everything from here on is guarded. An exception anywhere below, except in the inner
            // guarded blocks, ends in the message box and a null return.
            try
            {
                CalibrationRecord calRecord = new CalibrationRecord();
                // The UUT info wraps u. The record is marked as coming from the calibrator, not
                // entered by hand.
                calRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.FLOWTachometersVortexMetersGaugeInfo(u);
                calRecord.DataSource = CalRecordDataSource.Calibrator;

                #region calibration info

                calRecord.CalibrationInfo = new CalibrationInfo();
                // The calibration date is derived from the task's as-found and as-left dates by
                // SetDatetimeValueValid. The due date further down is computed from this value.
                calRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                calRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                calRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmosphere value and unit come from global settings, not from the task.
                // Temperature and humidity above are the task's values turned into text.
                calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // Verifier and laboratory both follow the currently logged-in user.
                calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                calRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);              
               
                SetRecordNo(calRecord, task);

                // Nullable interval fields are copied as int?. For example, CalInterval 12 gives
                // 12, while a null interval stays null and later skips the due-date calculation.
                calRecord.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? (int?)null : (int?)u.CalInterval.Value;
                calRecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? (int?)null : (int?)u.CalIntervalDateType.Value;
                calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is computed only when the UUT has a calibration interval. Without
                // one, the due date is left unset.
                if (calRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate, calRecord.CalibrationInfo.CalIntervalValue.Value, calRecord.CalibrationInfo.CalIntervalDateTypeObject);

                #region Get CalibrationItems

                calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);

                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });

                calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                // Only the first industry norm supplies the record's norm code and name, but every
                // norm is copied into the serializable list. When the profile has no norms, these
                // fields stay unset.
                if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm industryNorm in calRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);

                        calRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }

                // Business type and JJG mode are set the same way for every converted task.
                calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calRecord.JJGCalibrationMode = true;

                #endregion

                #endregion

                #region check test type & create profile

                // A single profile instance describes range, point count and set points. It is
                // shared by both the as-found and the as-left test data created below.
                Cal2.DomainModel.Calibration.Profiles.Process.FLOWTachometersVortexMetersCalibrationProfile profile = new Cal2.DomainModel.Calibration.Profiles.Process.FLOWTachometersVortexMetersCalibrationProfile();

                // The range and unit are set only when the UUT has both range values and a
                // temperature unit object. The unit text is that object's Display. Otherwise
                // DownValue, UpValue and ValueUnit keep the profile's defaults.
                if (u != null && u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && u.TemperatureUnitObject != null)
                {
                    profile.DownValue = (double)u.InputSignalLRV.Value;
                    profile.UpValue = (double)u.InputSignalURV.Value;
                    profile.ValueUnit = u.TemperatureUnitObject.Display;
                }
                if (task != null)
                {
                    profile.SetPointNumber = task.CalPoints;
                }

                // Symmetric division with one cycle. Cycles is assigned again after the point loop
                // with the same value.
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.Cycles = 1;

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // One profile point is added for each entry in CalPointsList, rounded to 7 decimal
                // places, with sequence numbers starting at 1. For example, three entries give
                // points 1, 2 and 3. The per-phase loops below use CalPoints instead of this
                // list's count.
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i],7));
                    point.SequenceNumber = (i + 1);
                    profile.Points.Add(point);
                }
                profile.Cycles = 1;

                // The `as` cast passes null when UUTInfo is not a DigitalPressureGaugeInfo.
                // UUTInfo is assigned directly to each phase later, before calculation. Both
                // phases get the global digital pressure gauge accuracy.
                calRecord.AsFoundData = new Process_FLOW_TachometersVortexMeters_TestData(calRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (calRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();

                calRecord.AsLeftData = new Process_FLOW_TachometersVortexMeters_TestData(calRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (calRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();

                // UUT digits come from the resolution, and reference digits are one more. For
                // example, if GetDataDigits gives 2, the reference uses 3. Both phases share these
                // values. Without a resolution, both keep their defaults.
                if (u.Resolution != null && u.Resolution.HasValue)
                {
                    calRecord.AsLeftData.UUTDecimalDigits = calRecord.AsFoundData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution.Value);
                    calRecord.AsLeftData.ReferenceDecimalDigits = calRecord.AsFoundData.ReferenceDecimalDigits = calRecord.AsFoundData.UUTDecimalDigits + 1;
                }
                // The reference device is matched by the serial number in the task's reference
                // data.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    // Creation uses a configured system device as a template. Its name, model and
                    // manufacturer override the empty defaults only when they are non-empty. The
                    // device gets a 12-month cycle and is saved. Any exception here is swallowed.
                    // If Save throws, labDevice is already assigned and is still attached below.
                    // If building it throws, labDevice stays null.
                    if (labDevice == null)
                    {
                        #region Create LabDevice

                        string manufacturer = "";
                        string model = "";
                        // name starts from model, which is still empty at this point. So the name
                        // is empty unless the configured device supplies one.
                        string name = model;
                        // This identifier is the same one stored as SystemDeviceID in the new
                        // device, which links the device to that configured entry.
                        ConfigurableDevice data = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (data != null)
                        {
                            if (!string.IsNullOrEmpty(data.DeviceName))
                                name = data.DeviceName;
                            if (!string.IsNullOrEmpty(data.DeviceModel))
                                model = data.DeviceModel;
                            if (!string.IsNullOrEmpty(data.Manufacturer))
                                manufacturer = data.Manufacturer;
                        }

                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName =  name ,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = (System.Windows.Application.Current as IApp).LoginUser
                        };
                        LabDeviceDAO.Save(labDevice);

                        #endregion
                    }
                }
                catch
                {
                }

                // The device list is created only when a device was found or created. Otherwise
                // CalibrationDeviceList is left as CalibrationInfo set it.
                if(labDevice != null)
                {
                    calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    calRecord.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                }

                #endregion

                #region check use data record calculate

                // A phase counts as done only when its state is exactly Executed. Any other state
                // drops that phase further down.
                bool isAsFoundChecked = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool isLeftChecked = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                // These flags check whether the first up and down process reading is non-empty.
                // They use the as-found lists, or the as-left lists when as-found was not
                // executed, and need index 0 to exist.
                bool existAsFoundUp = false;
                if (isAsFoundChecked)
                {
                    existAsFoundUp = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (isLeftChecked)
                {
                    existAsFoundUp = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }

                bool existAsFoundDown = false;
                if (isAsFoundChecked)
                {
                    existAsFoundDown = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (isLeftChecked)
                {
                    existAsFoundDown = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }

                bool useDataRecordCalculate = !existAsFoundUp || !existAsFoundDown;

                #region 没有记录值, 采用步骤值计算

                // For each of CalPoints points, one set-point entry is built. It holds a
                // single-cycle point with ascending (up) and descending (down) reference and UUT
                // readings, taken from the task's as-found string lists at the same index.
                if (isAsFoundChecked)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        var process_FLOWTachometersVortexMeters_SetPointData = new FLOWTachometersVortexMeters_SetPointData(calRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData);
                        process_FLOWTachometersVortexMeters_SetPointData.SequenceNumber = i + 1;
                        // The set point is rounded to 7 decimal places twice, once in the
                        // set-point entry and once in the CalibrationPointInfo. The
                        // CalibrationPointInfo also carries the task's UUT input unit.
                        process_FLOWTachometersVortexMeters_SetPointData.SetPoint = task.CalPointsList[i];
                        process_FLOWTachometersVortexMeters_SetPointData.SetPoint = DecimalDigitsRound.RoundDouble45(process_FLOWTachometersVortexMeters_SetPointData.SetPoint,7);
                        CalibrationPointInfo setPoint = new CalibrationPointInfo();
                        setPoint.SequenceNumber = i + 1;
                        setPoint.Unit = task.UUTData.InputUnitName;
                        setPoint.SetPoint = task.CalPointsList[i];
                        setPoint.SetPoint = DecimalDigitsRound.RoundDouble45(setPoint.SetPoint,7);

                        // UUTInfo is set on the phase directly, which covers the case where the
                        // constructor's cast gave null.
                        calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;

                        // loopIteration is 1, so the inner loop runs once, and CycleIndex receives
                        // 1 for every point.
                        int loopIteration = 1;
                        for (int j = 0; j < loopIteration; j++)
                        {
                            var flowValve_SingleCyclePointData = new FLOWTachometersVortexMeters_SingleCyclePointData(calRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData, setPoint);

                            flowValve_SingleCyclePointData.SequenceNumber = setPoint.SequenceNumber;
                            flowValve_SingleCyclePointData.CycleIndex = loopIteration;
                            flowValve_SingleCyclePointData.CalibrationPoint = setPoint;

                            double upValue = Double.NaN;
                            // Each reading string is parsed with ICStringToDouble. On success, the
                            // number is stored along with a display string rounded to
                            // UUTDecimalDigits. On failure, the value becomes NaN and its display
                            // string is left unset.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out upValue))
                            {
                                flowValve_SingleCyclePointData.AscRefValue = upValue;
                                flowValve_SingleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.AscRefValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                flowValve_SingleCyclePointData.AscRefValue = Double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out upValue))
                            {
                                flowValve_SingleCyclePointData.AscUUTValue = upValue;
                                flowValve_SingleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.AscUUTValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                flowValve_SingleCyclePointData.AscUUTValue = Double.NaN;

                            double downValue = Double.NaN;
                            // The descending readings follow the same parse-or-NaN pattern, using
                            // the down standard and down process lists.
                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out downValue))
                            {
                                flowValve_SingleCyclePointData.DescRefValue = downValue;
                                flowValve_SingleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.DescRefValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                flowValve_SingleCyclePointData.DescRefValue = Double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out downValue))
                            {
                                flowValve_SingleCyclePointData.DescUUTValue = downValue;
                                flowValve_SingleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.DescUUTValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else flowValve_SingleCyclePointData.DescUUTValue = Double.NaN;

                            // The single cycle goes into the set-point entry. The entry is then
                            // added to the phase's SourceProcessData, so the order matches the
                            // point index.
                            process_FLOWTachometersVortexMeters_SetPointData.SetPointDataList.Add(flowValve_SingleCyclePointData);
                        }

                        (calRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData.Add(process_FLOWTachometersVortexMeters_SetPointData);
                    }
                }

                // This mirrors the as-found loop, reading the as-left lists and rounding with
                // AsLeftData's digit count.
                if (isLeftChecked)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        var process_FLOWTachometersVortexMeters_SetPointData = new FLOWTachometersVortexMeters_SetPointData(calRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData);
                        process_FLOWTachometersVortexMeters_SetPointData.SequenceNumber = i + 1;
                        process_FLOWTachometersVortexMeters_SetPointData.SetPoint = task.CalPointsList[i];
                        process_FLOWTachometersVortexMeters_SetPointData.SetPoint = DecimalDigitsRound.RoundDouble45(process_FLOWTachometersVortexMeters_SetPointData.SetPoint,7);
                        CalibrationPointInfo setPoint = new CalibrationPointInfo();
                        setPoint.SequenceNumber = i + 1;
                        setPoint.Unit = task.UUTData.InputUnitName;
                        setPoint.SetPoint = task.CalPointsList[i];
                        setPoint.SetPoint = DecimalDigitsRound.RoundDouble45(setPoint.SetPoint,7);

                        calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;

                        int loopIteration = 1;
                        for (int j = 0; j < loopIteration; j++)
                        {
                            var flowValve_SingleCyclePointData = new FLOWTachometersVortexMeters_SingleCyclePointData(calRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData, setPoint);

                            flowValve_SingleCyclePointData.SequenceNumber = setPoint.SequenceNumber;
                            flowValve_SingleCyclePointData.CycleIndex = loopIteration;
                            flowValve_SingleCyclePointData.CalibrationPoint = setPoint;

                            double upValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out upValue))
                            {
                                flowValve_SingleCyclePointData.AscRefValue = upValue;
                                flowValve_SingleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.AscRefValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                flowValve_SingleCyclePointData.AscRefValue = Double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out upValue))
                            {
                                flowValve_SingleCyclePointData.AscUUTValue = upValue;
                                flowValve_SingleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.AscUUTValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                flowValve_SingleCyclePointData.AscUUTValue = Double.NaN;

                            double downValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out downValue))
                            {
                                flowValve_SingleCyclePointData.DescRefValue = downValue;
                                flowValve_SingleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.DescRefValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                flowValve_SingleCyclePointData.DescRefValue = Double.NaN;

                            // The descending UUT value for as-left, parsed the same way and set to
                            // NaN when the text cannot be parsed.
                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out downValue))
                            {
                                
                                flowValve_SingleCyclePointData.DescUUTValue = downValue;
                                flowValve_SingleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(flowValve_SingleCyclePointData.DescUUTValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else flowValve_SingleCyclePointData.DescUUTValue = Double.NaN;

                            process_FLOWTachometersVortexMeters_SetPointData.SetPointDataList.Add(flowValve_SingleCyclePointData);
                        }


                        (calRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData).SourceProcessData.Add(process_FLOWTachometersVortexMeters_SetPointData);
                    }
                }

                #endregion
                #endregion

                #region  clean no used data & set Result 

                // Phases that were not executed are removed, so the returned record carries only
                // measured data. If neither phase was executed, both are null and no result is
                // calculated.
                if (!isLeftChecked)
                {
                    calRecord.AsLeftData = null;
                }
                if (!isAsFoundChecked)
                {
                    calRecord.AsFoundData = null;
                }

                // As-left is calculated after as-found, so when both exist, the as-left TestResult
                // overwrites the as-found result. A failure in Calculate is only logged, and the
                // record is still returned with whatever result was set before the failure.
                try
                {
                    if (calRecord.AsFoundData != null)
                    {
                        calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                        calRecord.AsFoundData.Calculate();
                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                    }
                    if (calRecord.AsLeftData != null)
                    {
                        calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                        calRecord.AsLeftData.Calculate();
                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                #endregion

                // The record is returned to the caller; this method does not save it.
                return calRecord;
            }
            catch (Exception ex)
            {
                // The message is posted through the dispatcher, so it may appear after this method
                // has already returned null. It shows the task name, with a null name becoming
                // empty, followed by the localized failure text.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format("{0} {1}", "" + task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

    }

#endregion
}
