/*
 * Converts one imported calibrator task for a loop sensor or transmitter, together with its unit
 * under test, into a calibration record. The record is built in a fixed order: calibration info
 * and the UUT profile come first, then the point profile and the empty as-found and as-left test
 * data, then the reference lab device, then per-point readings parsed from the task's string
 * lists, and finally each executed phase's result is calculated. As-found and as-left data share
 * one profile and are filled in parallel by identical loops over the task's point count. On any
 * failure the user is told through the dispatcher, the error is logged, and null is returned.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using Telveria.FW.Common;
using Telveria.FW.DAO;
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
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        #region TaskImportWizard2023/07/31 ConST3×—Loop
        /// <summary>
        /// Builds the record from task, the calibrator's task data, and u, the unit under test. It
        /// returns null when building fails. Callers must check for null, because failures inside
        /// the outer try are not rethrown.
        /// </summary>
        private CalibrationRecord ConvertConST31XLoop_SensorsTransmittersTaskData(IXVOTRACalTask task, UUT u)
        {
            // This dump sits outside the try block, so an exception from serializing the task or
            // writing the file reaches the caller instead of the failure message below.
            if (IsNeedCreatJsonDataFile)
            {
                var jsonData = JsonConvert.SerializeObject(task);
                System.IO.File.WriteAllText(DefaultJsonDataFilePath, jsonData, Encoding.UTF8);
            }
            // Anything thrown from here to the return is handled by the final catch, which shows a
            // message naming the task and returns null. That includes an index past the end of a
            // task list.
            try
            {
                #region 强检记录
                // The record is created blank, and each part of it is filled in the order below.
                // Later steps read values set earlier, such as the calibration date, the decimal
                // digits and UUTInfo.
                var record = new CalibrationRecord();
                // 送检对象信息
                record.UUTInfo = new LOOPSensorsTransmittersGaugeInfo(u);
                // Marks the record as coming from the calibrator rather than from manual entry.
                record.DataSource = CalRecordDataSource.Calibrator;
                // 校准信息
                record.CalibrationInfo = new CalibrationInfo();
                // 校准时间
                record.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                // Environment values are stored as strings. Temperature and humidity come from the
                // task, and atmosphere value and unit come from GlobalDAO.
                record.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                // 校准/检定的湿度
                record.CalibrationInfo.Humidity = task.Humidity.ToString();
                // 大气压
                record.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                // 大气压单位
                record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // 校准/检定人员{获取本地账户信息}
                record.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                // The lab is looked up by the logged-in user's NewUserID, while Verifier stores
                // that user's UserName.
                var defaultLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                record.CalibrationInfo.LabInfo = defaultLab;
                // 制作结果编号: 编号类别/授权机构编码/年月/5位流水号
                SetRecordNo(record, task);
                // 校准间隔
                record.CalibrationInfo.CalIntervalValue = u.CalInterval;
                // Interval value and date type are copied from the unit under test, so the due
                // date below follows the UUT's own interval.
                record.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType;
                // Fills the list of interval types that CalIntervalDateTypeObject is presumably
                // resolved against when the due date is computed.
                record.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // 到期时间
                if (record.CalibrationInfo.CalIntervalValue.HasValue)
                    record.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(record.CalibrationInfo.CalibrationDate, (int)record.CalibrationInfo.CalIntervalValue, record.CalibrationInfo.CalIntervalDateTypeObject);
                // 校准项目列表信息
                record.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(record.UUTInfo.UUTType);

                // Init must run before LoadCalibrationItemsSetting. Both take a one-element
                // collection that holds just this record's profile, so only that profile's
                // calibration items are prepared and then loaded.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { record.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { record.UUTConfiguration });
                // The item configuration is taken after both calls above, so it reflects the
                // loaded settings.
                record.CalibrationInfo.CalibrationItemConfig = record.UUTConfiguration.CalibrationItemList;
                // 采用标准列表
                if (record.UUTConfiguration.IndustryNorms != null && record.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first norm in the profile becomes the record's main code and name. Every
                    // norm, the first included, is then copied into IndustryNormList.
                    record.CalibrationInfo.IndustryNormCode = record.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    record.CalibrationInfo.IndustryNormName = record.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    record.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                    foreach (var item in record.UUTConfiguration.IndustryNorms)
                    {
                        // Each norm is wrapped in its serializable form before being added, so the
                        // stored list holds SerializableIndustryNorm items rather than the
                        // profile's own objects.
                        var sItem = new SerializableIndustryNorm(item);


                        record.CalibrationInfo.IndustryNormList.Add(sItem);
                    }
                }
                // Marks the record as a calibration business type and switches it to JJG
                // calibration mode.
                record.CalibrationInfo.BusinessType = BusinessType.Calibration;
                record.JJGCalibrationMode = true;
                //开始创建校准点

                //定义校准点数据
                LOOPSensorsTransmittersCalibrationProfile profile = new LOOPSensorsTransmittersCalibrationProfile();

                // The range is set only when LRV, URV and the temperature unit are all present. If
                // any is missing, the profile keeps its default range and unit. For example, LRV 4
                // and URV 20 give DownValue 4 and UpValue 20.
                if (u != null && u.InputSignalLRV != null && u.InputSignalURV != null && u.TemperatureUnitObject != null)
                {
                    profile.DownValue = (double)u.InputSignalLRV;
                    profile.UpValue = (double)u.InputSignalURV;
                    profile.ValueUnit = u.TemperatureUnitObject.Display;
                }
                if (task != null)
                {
                    // The declared number of set points is copied from the task. The loops further
                    // down also use this count to index CalPointsList and the reading lists.
                    profile.SetPointNumber = task.CalPoints;
                }
                
                // The profile uses symmetric division and a single cycle, and its points come from
                // CalPointsList rather than from DownValue and UpValue.
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.Cycles = 1;
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Each task point becomes a profile point rounded to 7 digits with RoundDouble45.
                // Sequence numbers are 1-based, so three points get 1, 2 and 3.
                for (var pointIndex = 0; pointIndex < task.CalPointsList.Count; pointIndex++)
                {
                    var pointInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[pointIndex], 7));
                    pointInfo.SequenceNumber = pointIndex + 1;
                    profile.Points.Add(pointInfo);
                }
                //指定校准次数
                profile.Cycles = 1;

                // As-found and as-left test data are built from the same profile and from the
                // accuracy of the global digital pressure gauge. Each gets its own empty
                // SourceProcessData, which the loading loops fill.
                record.AsFoundData = new Process_LOOP_SensorsTransmitters_TestData(record.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (record.AsFoundData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
                record.AsLeftData = new Process_LOOP_SensorsTransmitters_TestData(record.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (record.AsLeftData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();

                // Decimal digits are set only when the UUT has a resolution. Reference digits are
                // always one more than the UUT digits, so 2 UUT digits give 3 reference digits.
                if (u.Resolution != null)
                {
                    int digits;
                    record.AsFoundData.UUTDecimalDigits = record.AsLeftData.UUTDecimalDigits = digits = DecimalDigitsRound.GetDataDigits((double)u.Resolution);
                    record.AsFoundData.ReferenceDecimalDigits = record.AsLeftData.ReferenceDecimalDigits = digits + 1;
                }

                // Finds the lab device whose number matches the serial number of the task's
                // reference instrument.
                LabDevice ldevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                #region 如果实验室配置中没有配置对应的标准表,则需要添加一个(原先GLP2015的导入任务中,已去掉标准表,现在任务中,加到实验室配置中)
                // Any error while looking up the template device or saving the new lab device is
                // swallowed. In that case ldevice can remain null, and import continues without a
                // calibration device.
                try
                {
                    // When no lab device matches, one is created from a fixed system device entry.
                    // Its name, model and manufacturer stay empty unless the entry exists and
                    // supplies non-empty values.
                    if (ldevice == null)
                    {
                        var Manufacturer = "";
                        var DeviceName = "";
                        var Model = "";
                        var device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName))
                                DeviceName = device.DeviceName;
                            if (!string.IsNullOrEmpty(device.DeviceModel))
                                Model = device.DeviceModel;
                            if (!string.IsNullOrEmpty(device.Manufacturer))
                                Manufacturer = device.Manufacturer;
                        }
                        // The operator of the new lab device is the login user of the running
                        // application, obtained through IApp.
                        IApp app = Application.Current as IApp;

                        // The new lab device gets a 12-month cyclic calibration interval and
                        // category 1, and takes the reference serial number as its device number.
                        // It is saved before the record uses it.
                        ldevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = Manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = DeviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = Model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        LabDeviceDAO.Save(ldevice);
                    }
                }
                catch { }
                #endregion
                // The record lists the device only when one was found or created. Otherwise
                // CalibrationDeviceList is left as it was.
                if (ldevice != null)
                {
                    record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>()
                   {
                       ldevice
                   };
                }
                #region 加载数据
                // A phase's readings are loaded only when the task marks that phase as Executed.
                // Up-data refers to as-found, and down-data to as-left.
                var isUpDataValid = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                var isDownDataValid = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                // These flags look only at the first entry of the up and down process lists, and
                // they prefer as-found data. If that list is empty, reading element 0 throws and
                // the outer catch returns null.
                var isUpProcessEmpty = false;
                if (isUpDataValid)
                {
                    isUpProcessEmpty = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (isDownDataValid)
                {
                    isUpProcessEmpty = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);

                }
                var isDownProcessEmpty = false;
                if (isUpDataValid)
                {
                    isDownProcessEmpty = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (isDownDataValid)
                {
                    isDownProcessEmpty = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }
                var isSinglePoint = !isUpProcessEmpty || !isDownProcessEmpty;
                // One set point is built for each of the task's CalPoints. The loop reads index i
                // from CalPointsList and from all four as-found reading lists, so any list shorter
                // than CalPoints makes the import fail.
                if (isUpDataValid)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        var setPointData = new LOOPSensorsTransmitters_SetPointData(record.AsFoundData as Process_LOOP_SensorsTransmitters_TestData);
                        setPointData.SequenceNumber = i + 1;

                        // The set point and its calibration point carry the same value, rounded to
                        // 7 digits. The calibration point takes its unit from the task's UUT input
                        // unit.
                        setPointData.SetPoint = task.CalPointsList[i];
                        setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(setPointData.SetPoint, 7);
                        var calPointInfo = new CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = task.UUTData.InputUnitName;
                        calPointInfo.SetPoint = task.CalPointsList[i];
                        calPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calPointInfo.SetPoint, 7);
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                        var cycels = 1;
                        // The cycle count is fixed at 1, so each set point holds exactly one
                        // single-cycle entry whose CycleIndex is 1.
                        for (int tabIndex = 0; tabIndex < cycels; tabIndex++)
                        {
                            var singlePointData = new LOOPSensorsTransmitters_SingleCyclePointData(record.AsFoundData as Process_LOOP_SensorsTransmitters_TestData, calPointInfo);
                            singlePointData.SequenceNumber = calPointInfo.SequenceNumber;
                            singlePointData.CycleIndex = cycels;
                            singlePointData.CalibrationPoint = calPointInfo;
                            double doubleValue = Double.NaN;
                            // Each of the four readings is parsed separately: ascending reference,
                            // ascending UUT, descending reference and descending UUT. A value that
                            // fails to parse is stored as NaN and its display string is left
                            // unset. Display strings, reference strings included, are rounded to
                            // UUTDecimalDigits.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out doubleValue))
                            {
                                singlePointData.AscRefValue = doubleValue;
                                singlePointData.AscRefValueStr = DecimalDigitsRound.Round(singlePointData.AscRefValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.AscRefValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out doubleValue))
                            {
                                singlePointData.AscUUTValue = doubleValue;
                                singlePointData.AscUUTValueStr = DecimalDigitsRound.Round(singlePointData.AscUUTValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.AscUUTValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out doubleValue))
                            {
                                singlePointData.DescRefValue = doubleValue;
                                singlePointData.DescRefValueStr = DecimalDigitsRound.Round(singlePointData.DescRefValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.DescRefValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out doubleValue))
                            {
                                singlePointData.DescUUTValue = doubleValue;
                                singlePointData.DescUUTValueStr = DecimalDigitsRound.Round(singlePointData.DescUUTValue, record.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.DescUUTValue = Double.NaN;
                            // The single-cycle entry goes into its set point, and the set point is
                            // then appended to the as-found source data in point order.
                            setPointData.SetPointDataList.Add(singlePointData);
                        }
                        (record.AsFoundData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData.Add(setPointData);
                    }
                }
                // This mirrors the as-found loop, but reads the as-left lists and fills
                // AsLeftData. The same length rule applies, so every as-left list needs at least
                // CalPoints entries.
                if (isDownDataValid)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        var setPointData = new LOOPSensorsTransmitters_SetPointData(record.AsLeftData as Process_LOOP_SensorsTransmitters_TestData);
                        setPointData.SequenceNumber = i + 1;

                        setPointData.SetPoint = task.CalPointsList[i];
                        setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(setPointData.SetPoint, 7);
                        var calPointInfo = new CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = task.UUTData.InputUnitName;
                        calPointInfo.SetPoint = task.CalPointsList[i];
                        calPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calPointInfo.SetPoint, 7);
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        var cycels = 1;
                        for (int tabIndex = 0; tabIndex < cycels; tabIndex++)
                        {
                            var singlePointData = new LOOPSensorsTransmitters_SingleCyclePointData(record.AsLeftData as Process_LOOP_SensorsTransmitters_TestData, calPointInfo);
                            singlePointData.SequenceNumber = calPointInfo.SequenceNumber;
                            singlePointData.CycleIndex = cycels;
                            singlePointData.CalibrationPoint = calPointInfo;
                            double doubleValue = Double.NaN;
                            // Parsing works as in the as-found loop. Unparsable as-left readings
                            // become NaN, and display strings use the as-left UUTDecimalDigits.
                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out doubleValue))
                            {
                                singlePointData.AscRefValue = doubleValue;
                                singlePointData.AscRefValueStr = DecimalDigitsRound.Round(singlePointData.AscRefValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.AscRefValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out doubleValue))
                            {
                                singlePointData.AscUUTValue = doubleValue;
                                singlePointData.AscUUTValueStr = DecimalDigitsRound.Round(singlePointData.AscUUTValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.AscUUTValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out doubleValue))
                            {
                                singlePointData.DescRefValue = doubleValue;
                                singlePointData.DescRefValueStr = DecimalDigitsRound.Round(singlePointData.DescRefValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.DescRefValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out doubleValue))
                            {
                                singlePointData.DescUUTValue = doubleValue;
                                singlePointData.DescUUTValueStr = DecimalDigitsRound.Round(singlePointData.DescUUTValue, record.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singlePointData.DescUUTValue = Double.NaN;
                            // Each as-left set point receives its one cycle entry before it is
                            // appended to the as-left source data.
                            setPointData.SetPointDataList.Add(singlePointData);
                        }
                        (record.AsLeftData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData.Add(setPointData);
                    }
                }
                #endregion
                // Test data for a phase that was not executed is dropped. A record can therefore
                // hold only as-found data, only as-left data, both, or neither.
                if (!isDownDataValid)
                {
                    record.AsLeftData = null;
                }
                if (!isUpDataValid)
                {
                    record.AsFoundData = null;
                }
                // Exceptions from Calculate are logged here and do not fail the import. The record
                // is still returned, possibly with no calibration result.
                try
                {
                    //计算检定完成后的校准信息
                    if (record.AsFoundData != null)
                    {
                        // UUTInfo is assigned again just before Calculate, so the calculation runs
                        // against the record's UUT info.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                        record.AsFoundData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                    }
                    if (record.AsLeftData != null)
                    {
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        record.AsLeftData.Calculate();
                        // When both phases exist, the as-left result overwrites the as-found one.
                        // The as-found result stands only when the record has no as-left data.
                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                // Returns the finished record. One or both test data sets can be null, depending
                // on which phases the task executed.
                return record;
                #endregion

            }
            catch (Exception ex)
            {
                // The message box is queued through the dispatcher because this method can run off
                // the UI thread. The message names the task and reports that its data could not be
                // imported.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), $"{task.TaskName} {LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")}");
                }));

                Cal2Logger.Instance.Exception(ex);
                // Null tells the caller that this task produced no record. The exception has
                // already been logged.
                return null;
            }
        }


        #endregion
    }
}
