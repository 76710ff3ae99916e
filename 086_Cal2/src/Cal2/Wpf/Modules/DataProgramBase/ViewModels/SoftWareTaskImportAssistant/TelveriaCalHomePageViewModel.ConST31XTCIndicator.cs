/*
 * Converts one exported TC indicator calibration task and its UUT into a CalibrationRecord,
 * optionally dumping the raw task to a JSON file first. The record is filled in stages:
 * calibration info and due date, then the default UUT profile with its calibration items and
 * industry norms, then one calibration profile shared by both data sets, then the reference lab
 * device, and finally per-point as-found and as-left readings. Both data sets are built up front;
 * a set whose task state is not Executed is set to null afterwards, and each remaining set is then
 * calculated. An exception inside the main try shows a localized message on the dispatcher, is
 * logged, and makes the method return null instead of a record.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Telveria.FW.BaseDAO;
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Helpers;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Telveria.FW.Machine.Base;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Returns the filled record, or null when anything inside the main try throws. The
        /// optional JSON dump runs before that try, so an exception while serializing or writing is
        /// not handled here and reaches the caller.
        /// </summary>
        private CalibrationRecord ConvertConST31XTCIndicatorTaskData(IXVOTRACalTask task, UUT u)
        {
            // 根据导出的数据文件直接生成json文件
            string jsondata;
            // The dump is the whole task serialized with Json.NET's default settings and written
            // as UTF-8, replacing any existing content at DefaultJsonDataFilePath.
            if (IsNeedCreatJsonDataFile)
            {
                jsondata = JsonConvert.SerializeObject(task);
                File.WriteAllText(DefaultJsonDataFilePath, jsondata, Encoding.UTF8);
            }
            try
            {
                CalibrationRecord record = new CalibrationRecord();
                record.UUTInfo = new TCIndicatorGaugeInfo(u);
                record.DataSource = CalRecordDataSource.Calibrator;
                record.CalibrationInfo = new CalibrationInfo();
                // The calibration date comes from both the as-found and the as-left task dates,
                // combined by SetDatetimeValueValid; the due date below is computed from this
                // value.
                record.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                record.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                record.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Temperature and humidity come from the task, but atmosphere value and unit come
                // from global settings, so they are the same for every imported task.
                record.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                record.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                // The laboratory is the default one for the logged-in user, looked up by NewUserID
                // rather than by user name.
                CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                record.CalibrationInfo.LabInfo = lab;
                SetRecordNo(record, task);
                // Both interval fields stay nullable. DueDate is computed only when an interval
                // value exists; otherwise it keeps the default of a new CalibrationInfo.
                record.CalibrationInfo.CalIntervalValue = u.CalInterval != null ? (int?)u.CalInterval : null;
                record.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType != null ? (int?)u.CalIntervalDateType : null;
                record.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                if (record.CalibrationInfo.CalIntervalValue.HasValue)
                    record.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(record.CalibrationInfo.CalibrationDate, record.CalibrationInfo.CalIntervalValue.Value, record.CalibrationInfo.CalIntervalDateTypeObject);
                // The default profile for the UUT type is passed to Init and
                // LoadCalibrationItemsSetting, each wrapped in a one-item collection. Its
                // CalibrationItemList is read only after both calls.
                record.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(record.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { record.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { record.UUTConfiguration });
                record.CalibrationInfo.CalibrationItemConfig = record.UUTConfiguration.CalibrationItemList;
                // The first norm supplies the code and name, and every norm, the first included,
                // is copied into the serializable list. With a null or empty norm collection these
                // fields stay unset.
                if (record.UUTConfiguration.IndustryNorms != null && record.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    record.CalibrationInfo.IndustryNormCode = record.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    record.CalibrationInfo.IndustryNormName = record.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    record.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm norm in record.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableNorm = new SerializableIndustryNorm(norm);
                        record.CalibrationInfo.IndustryNormList.Add(serializableNorm);
                    }
                }
                record.CalibrationInfo.BusinessType = BusinessType.Calibration;
                record.JJGCalibrationMode = true;

                // One profile object is shared by the as-found and as-left data. The range, unit
                // and CJC settings are filled only when the UUT has both input bounds and a
                // non-empty unit; otherwise they keep their defaults.
                TCIndicatorCalibrationProfile profile = new TCIndicatorCalibrationProfile();
                if (u.InputSignalLRV != null && u.InputSignalURV != null && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profile.UpValue = (double)u.InputSignalURV.Value;
                    profile.DownValue = (double)u.InputSignalLRV.Value;
                    profile.ValueUnit = u.InputSignalUnit;
                    // Int_Ref maps to inner compensation; any other task mode maps to fixed, and
                    // CJCNativeValue is converted to float as the CJC value.
                    profile.CJCModeSelected = task.CJCMode == CJCModeEnum.Int_Ref ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed; ;
                    profile.CJCValue = DataConverter.ToFloat(task.CJCNativeValue);
                }

                // SetPointNumber counts only non-negative points, while Points gets every entry
                // with a 1-based sequence number. For example, a list of -10, 0, 100 gives
                // SetPointNumber 2 and three Points numbered 1 to 3.
                profile.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    // Each point value is rounded with RoundDouble45 before it becomes a
                    // calibration point, the same rounding later applied to the per-point set
                    // points.
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i]));
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                profile.Cycles = 1;
                // Both data sets are created from the same profile and the global gauge accuracy,
                // and each gets its own empty SourceProcessData so the loops below can add to
                // them. A set that was not executed is discarded later.
                record.AsFoundData = new Process_TC_Indicator_TestData(record.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (record.AsFoundData as Process_TC_Indicator_TestData).SourceProcessData = new ObservableCollection<TCIndicator_SetPointData>();
                record.AsLeftData = new Process_TC_Indicator_TestData(record.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (record.AsLeftData as Process_TC_Indicator_TestData).SourceProcessData = new ObservableCollection<TCIndicator_SetPointData>();

                // Both data sets share the UUT decimal digits derived from the resolution, and
                // reference digits are one more. If GetDataDigits returns 2, the UUT shows 2
                // digits and the reference 3. Without a resolution, both keep their defaults.
                if (u.Resolution != null)
                {
                    record.AsLeftData.UUTDecimalDigits = record.AsFoundData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution.Value);
                    record.AsFoundData.ReferenceDecimalDigits = record.AsLeftData.ReferenceDecimalDigits = record.AsFoundData.UUTDecimalDigits + 1;
                }
                // The reference device is matched by the serial number recorded in the task's
                // reference data.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    // When no lab device has that serial number, a new one is built from the fixed
                    // system device's name, model and manufacturer, then saved. Fields missing on
                    // that system device stay as empty strings.
                    if (labDevice == null)
                    {
                        string manufacturers = "";
                        string models = "";
                        string names = "";
                        // The same fixed ID is used both to read the template device and as the
                        // new record's SystemDeviceID, which keeps the two linked.
                        ConfigurableDevice device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName))
                                names = device.DeviceName;
                            if (!string.IsNullOrEmpty(device.DeviceModel))
                                models = device.DeviceModel;
                            if (!string.IsNullOrEmpty(device.Manufacturer))
                                manufacturers = device.Manufacturer;
                        }
                        IApp app = Application.Current as IApp;
                        // New devices get a 12-month cyclic calibration interval, category "1",
                        // creation and update times of now, and the current app login user as
                        // operator.
                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturers,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = names,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = models,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,
                        };
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch
                {
                }
                // The device list is created only when a device was found or created; otherwise
                // CalibrationDeviceList keeps its default.
                if (labDevice != null)
                {
                    record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    record.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                }

                // A data set counts as present only when its task state is Executed; any other
                // state leads to that set being set to null below.
                bool hasAsFoundData = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool hasAsLeftData = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                bool hasUpProcessDataFlag = false;

                // Only the first element of the as-found lists is checked, or of the as-left lists
                // when as-found was not executed. An empty list makes the indexing throw, which
                // the outer catch turns into a null result.
                if (hasAsFoundData)
                {
                    hasUpProcessDataFlag = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (hasAsLeftData)
                {
                    hasUpProcessDataFlag = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }

                bool hasDownProcessDataFlag = false;
                if (hasAsFoundData)
                {
                    hasDownProcessDataFlag = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (hasAsLeftData)
                {
                    hasDownProcessDataFlag = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }

                // Up-only is true when either the ascending or the descending reading of the first
                // point is empty.
                bool singleUpCycle = (!hasUpProcessDataFlag || !hasDownProcessDataFlag);

                // One set point is built per task point, indexed into CalPointsList and the four
                // as-found reading lists. Each of those lists must therefore hold at least
                // CalPoints entries, or the outer catch returns null.
                if (hasAsFoundData)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        TCIndicator_SetPointData setPoint = new TCIndicator_SetPointData(record.AsFoundData);
                        setPoint.SequenceNumber = i + 1;
                        setPoint.SetPoint = task.CalPointsList[i];
                        setPoint.SetPoint = DecimalDigitsRound.RoundDouble45(setPoint.SetPoint);
                        CalibrationPointInfo calPoint = new CalibrationPointInfo();
                        calPoint.SequenceNumber = i + 1;

                        // The unit of each point comes from the task's UUT input unit, not from
                        // the profile unit set earlier.
                        calPoint.Unit = task.UUTData.InputUnitName;

                        calPoint.SetPoint = task.CalPointsList[i];
                        calPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint);
                        // Exactly one cycle is read per point, matching profile.Cycles, so every
                        // point's CycleIndex is 1.
                        int cycles = 1;
                        for (int j = 0; j < cycles; j++)
                        {
                            TCIndicator_SingleCyclePointData point1 = new TCIndicator_SingleCyclePointData(record.AsFoundData, calPoint);
                            point1.SequenceNumber = calPoint.SequenceNumber;
                            point1.CycleIndex = cycles;
                            point1.CalibrationPoint = calPoint;
                            double value = double.NaN;


                            // Each of the four readings is parsed on its own. An unparseable entry
                            // leaves that value NaN and its string form unset. A parsed value's
                            // string form is rounded to the UUT decimal digits, for reference
                            // readings as well as UUT readings.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out value))
                            {
                                point1.AscRefValue = value;
                                point1.AscRefValueStr = DecimalDigitsRound.Round(point1.AscRefValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                point1.AscRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out value))
                            {
                                point1.AscUUTValue = value;
                                point1.AscUUTValueStr = DecimalDigitsRound.Round(point1.AscUUTValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                point1.AscUUTValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out value))
                            {
                                point1.DescRefValue = value;
                                point1.DescRefValueStr = DecimalDigitsRound.Round(point1.DescRefValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                point1.DescRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out value))
                            {
                                point1.DescUUTValue = value;
                                point1.DescUUTValueStr = DecimalDigitsRound.Round(point1.DescUUTValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                point1.DescUUTValue = double.NaN;

                            // The single-cycle data goes into the set point, and the set point is
                            // added to the as-found source data after its cycles are built.
                            setPoint.SetPointDataList.Add(point1);
                        }

                        (record.AsFoundData as Process_TC_Indicator_TestData).SourceProcessData.Add(setPoint);
                    }
                }
                // The as-left pass mirrors the as-found pass, reading the as-left standard and
                // process lists and binding points to the as-left data set.
                if (hasAsLeftData)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        TCIndicator_SetPointData setPoint = new TCIndicator_SetPointData(record.AsLeftData);
                        setPoint.SequenceNumber = i + 1;
                        setPoint.SetPoint = task.CalPointsList[i];
                        setPoint.SetPoint = DecimalDigitsRound.RoundDouble45(setPoint.SetPoint);
                        CalibrationPointInfo calPoint = new CalibrationPointInfo();
                        calPoint.SequenceNumber = i + 1;

                        calPoint.Unit = task.UUTData.InputUnitName;

                        calPoint.SetPoint = task.CalPointsList[i];
                        calPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint);
                        int cycles = 1;
                        for (int j = 0; j < cycles; j++)
                        {
                            TCIndicator_SingleCyclePointData point1= new TCIndicator_SingleCyclePointData(record.AsLeftData, calPoint);
                            point1.SequenceNumber = calPoint.SequenceNumber;
                            point1.CycleIndex = cycles;
                            point1.CalibrationPoint = calPoint;
                            double value = double.NaN;
                            // The same parse rule applies: a failed parse gives NaN with no string
                            // form, and a parsed value's string form is rounded to the UUT decimal
                            // digits of the as-left set.
                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out value))
                            {
                                point1.AscRefValue = value;
                                point1.AscRefValueStr = DecimalDigitsRound.Round(point1.AscRefValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                point1.AscRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out value))
                            {
                                point1.AscUUTValue = value;
                                point1.AscUUTValueStr = DecimalDigitsRound.Round(point1.AscUUTValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                point1.AscUUTValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out value))
                            {
                                point1.DescRefValue = value;
                                point1.DescRefValueStr = DecimalDigitsRound.Round(point1.DescRefValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                point1.DescRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out value))
                            {
                                point1.DescUUTValue = value;
                                point1.DescUUTValueStr = DecimalDigitsRound.Round(point1.DescUUTValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                point1.DescUUTValue = double.NaN;  
                            // Each as-left set point holds one cycle's data before it is added to
                            // the as-left source data.
                            setPoint.SetPointDataList.Add(point1);
                        }
                        (record.AsLeftData as Process_TC_Indicator_TestData).SourceProcessData.Add(setPoint);
                    }
                }
                // Data sets that were not executed are dropped here, so only executed sets are
                // calculated and returned.
                if (!hasAsLeftData)
                {
                    record.AsLeftData = null;
                }
                if (!hasAsFoundData)
                {
                    record.AsFoundData = null;
                }
                // Each remaining set is bound to the record's UUT info and then calculated. When
                // both sets exist, the as-left result is written last and becomes the record's
                // calibration result.
                try
                {
                    if(record.AsFoundData!=null)
                    {
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                        record.AsFoundData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                    }
                    if (record.AsLeftData != null)
                    {
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        record.AsLeftData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                    }
                }
                catch (System.Exception ex)
                {
                    // A calculation failure is only logged; the record is still returned, and its
                    // calibration result may be unset.
                    Cal2Logger.Instance.Exception(ex);

                }
                return record;
            }
            catch (System.Exception ex)
            {
                // The message box is shown through the dispatcher because the dialog must run on
                // the UI thread. The message is the task name followed by the localized failure
                // text.
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                });
                Cal2Logger.Instance.Exception(ex);
                // Callers must handle null as a failed conversion; the message has already been
                // shown and the exception logged.
                return null;
            }
        }
    }
}
